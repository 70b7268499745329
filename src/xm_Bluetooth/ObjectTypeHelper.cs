/*
 * Declares an empty class named ObjectTypeHelper with no members.
 */
namespace xm_Bluetooth
{
  public  class ObjectTypeHelper
    {
        
    }
}

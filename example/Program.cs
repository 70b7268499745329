// The Android host's part: sets up the stand-in's Bluetooth from the arguments, starts MainActivity,
// then turns each typed line into a user's action on the front window, until the input ends.
using System;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Views;
using Android.Widget;
using xm_Bluetooth;

// Parses "name=address" or "name=address=off". For example, "Printer A=00:11=off" gives Name
// "Printer A", Address "00:11" and PoweredOn false. Any third part other than "off", or none,
// leaves the printer on. An argument without "=" throws at parts[1].
BluetoothDevice Printer(string arg)
{
    string[] parts = arg.Split('=');
    return new BluetoothDevice { Name = parts[0], Address = parts[1], PoweredOn = parts.Length < 3 || parts[2] != "off" };
}

string Text(View view, int id) => view.FindViewById<TextView>(id).Text;

// Prints the tree depth first: first the children, then each row the list adapter builds, then the
// view's own text. A view that is not a group or list has a null count, and a comparison with null
// is false, so its loops run zero times.
void Show(View view)
{
    var group = view as ViewGroup;
    for (int i = 0; i < group?.ChildCount; i++)
    {
        Show(group.GetChildAt(i));
    }
    var list = view as ListView;
    for (int i = 0; i < list?.Adapter?.Count; i++)
    {
        View row = list.Adapter.GetView(i, null, list);
        Console.WriteLine($"row {i}: {Text(row, Resource.Id.listname)} | {Text(row, Resource.Id.listadd)}");
    }
    if (view is TextView text && view.Id != 0)
    {
        // Names the view by reflecting over Resource.Id; First throws if no field holds this Id.
        Console.WriteLine($"{typeof(Resource.Id).GetFields().First(f => (int)f.GetValue(null) == view.Id).Name}: {text.Text}");
    }
}

// --no-bluetooth leaves DefaultAdapter null, as on a phone without Bluetooth; --bluetooth-off
// gives a disabled adapter. Printer arguments are dropped when there is no adapter.
var adapter = args.Contains("--no-bluetooth") ? null : new BluetoothAdapter { IsEnabled = !args.Contains("--bluetooth-off") };
foreach (string arg in args.Where(a => !a.StartsWith("--")))
{
    adapter?.BondedDevices.Add(Printer(arg));
}
// Set before CallActivityOnCreate, so the activity sees this adapter while it is being created.
BluetoothAdapter.DefaultAdapter = adapter;
var activity = new MainActivity();
var host = new Instrumentation();
host.CallActivityOnCreate(activity, null);

string line;
while ((line = Console.ReadLine()) != null)
{
    // Splits into at most three parts, so "type labmsg Hello world" keeps "Hello world" whole as
    // the text.
    string[] words = line.Split(' ', 3);
    // Worked out again for each line, so commands reach an open dialog first and the screen once
    // the dialog is dismissed.
    View front = AlertDialog.Showing?.View ?? activity.ContentView;
    View Find(string name) => front.FindViewById<View>((int)typeof(Resource.Id).GetField(name).GetValue(null));
    try
    {
        switch (words[0])
        {
            case "tap":
                Find(words[1]).PerformClick();
                break;
            case "type":
                ((TextView)Find(words[1])).Text = words.Length > 2 ? words[2] : "";
                break;
            case "pick":
                var list = (ListView)Find("listView1");
                int position = int.Parse(words[1]);
                list.PerformItemClick(list.Adapter.GetView(position, null, list), position, position);
                break;
            case "pair":
                // Substring(5) skips "pair ". With --no-bluetooth the adapter is null, and the
                // exception is printed by the catch below.
                adapter.BondedDevices.Add(Printer(line.Substring(5)));
                break;
            case "show":
                Show(front);
                break;
            case "pause":
                host.CallActivityOnPause(activity);
                break;
            default:
                Console.WriteLine("unknown: " + line);
                break;
        }
    }
    catch (Exception e)
    {
        // Reports any failure and keeps reading. For example, an unknown id name makes GetField
        // return null, and the loop still goes on.
        Console.WriteLine("error: " + e.Message);
    }
}

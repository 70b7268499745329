/*
 * Lets the user pick a paired Bluetooth device, open an RFCOMM socket to it, and send the text of
 * a label over that socket. InitView looks up the views, checks the adapter and attaches the three
 * button handlers. The connect button either closes an open socket or shows a dialog that lists
 * bonded devices by name and address. Tapping a row in that dialog runs ListView_ItemClick, which
 * connects and stores the socket in a field that the print handler and OnPause also use. JavaCast
 * adds a reflection-based cast helper for Java objects.
 */
using System;
using System.IO;
using System.Text;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Util;
using System.Collections.Generic;
using Object = System.Object;


namespace xm_Bluetooth
{
    [Activity(Label = "xm_Bluetooth", MainLauncher = true)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// RFCOMM service UUID passed to CreateRfcommSocketToServiceRecord when a listed device is
        /// tapped.
        /// </summary>
        private UUID MY_UUID_SECURE = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");
        private UUID MY_UUID_SECURE1 = UUID.FromString("fa87c0d0-afac-11de-8a39-0800200c9a66");
        private Button btnfile;
        private Button btnprint;
        private Button btncon;
        private TextView labmsg;
        private BluetoothAdapter bluetoothAdapter;
        private SimpleAdapter adapter;
        private ListView lv;
        private AlertDialog dialog;
        /// <summary>
        /// Shared connection state: null until the first successful selection, set in
        /// ListView_ItemClick, written to by the print button, and closed by the connect toggle and
        /// OnPause.
        /// </summary>
        private BluetoothSocket socket;
        /// <summary>
        /// Holds whichever bonded device the lookup loop checked last; if no address matched, that
        /// is simply the final device in the list.
        /// </summary>
        private BluetoothDevice device;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Main);
            // Must run after SetContentView so FindViewById can resolve the controls from the Main
            // layout.
            InitView();
        }
        void InitView()
        {
            btnfile = FindViewById<Button>(Resource.Id.btnfile);
            btnprint = FindViewById<Button>(Resource.Id.btnPrint);
            btncon = FindViewById<Button>(Resource.Id.btncon);
            labmsg = FindViewById<TextView>(Resource.Id.labmsg);
            bluetoothAdapter = BluetoothAdapter.DefaultAdapter;

            // DefaultAdapter is null when the hardware has no Bluetooth; only a toast is shown,
            // and the handlers below are still attached.
            if (bluetoothAdapter != null)
            {
                //如果蓝牙适配器存在但没有启用的话，启动系统应用程序严重请求启用蓝牙
                if (!bluetoothAdapter.IsEnabled)
                {
                    // StartActivity returns at once, so setup continues whether or not the user
                    // agrees to turn Bluetooth on.
                    Intent it = new Intent(BluetoothAdapter.ActionRequestEnable);
                    //请求可被发现
                    it.PutExtra(BluetoothAdapter.ExtraDiscoverableDuration, 400);
                    StartActivity(it);
                }
            }
            else
            {
                Toast.MakeText(this, GetString(Resource.String.noblue), ToastLength.Long).Show();
            }

            // The file button only shows a notice.
            btnfile.Click += (sender, e) =>
            {
                try
                {
                    Toast.MakeText(this, GetString(Resource.String.nofilefun), ToastLength.Long).Show();
                }
                catch (System.Exception)
                {
                }
            };

            // Acts as a toggle: a connected socket is closed and the button label reset, otherwise
            // the device picker dialog is built and shown.
            btncon.Click += delegate
            {
                if (bluetoothAdapter == null)
                {
                    Toast.MakeText(this, GetString(Resource.String.noblue), ToastLength.Long).Show();
                    return;
                }
                // After Close the field still references the old socket, but IsConnected is then
                // false, so the next click opens the picker.
                if (socket != null && socket.IsConnected)
                {
                    socket.Close();
                    btncon.Text = GetString(Resource.String.nocon);
                    Toast.MakeText(this, GetString(Resource.String.nocon), ToastLength.Long).Show();
                    return;
                }
                AlertDialog.Builder builder = new AlertDialog.Builder(this);
                builder.SetTitle("Device");
                builder.SetIcon(Resource.Drawable.Icon);
                View view = LayoutInflater.From(this).Inflate(Resource.Layout.showblue, null);
                this.lv = view.FindViewById<ListView>(
                    Resource.Id.listView1);
                Button scanbtn = view.FindViewById<Button>(
                    Resource.Id.btnScan);
                // Snapshot of paired devices only; no discovery runs here, so unpaired nearby
                // devices never appear.
                List<BluetoothDevice> devices = new List<BluetoothDevice>(bluetoothAdapter.BondedDevices);

                // Each row is a dictionary keyed "name" and "add"; SimpleAdapter maps those keys,
                // in order, onto the listname and listadd TextViews of the list layout.
                var datalist = new List<IDictionary<String, Object>>();
                for (int i = 0; i < devices.Count; i++)
                {
                    BluetoothDevice d = devices[i];
                    IDictionary<String, Object> item = new JavaDictionary<String, Object>();
                    item["name"] = d.Name;
                    item["add"] = d.Address;
                    datalist.Add(item);
                }

                adapter = new SimpleAdapter(this, datalist,
                        Resource.Layout.list, new String[] { "name", "add" },
                new int[] { Resource.Id.listname, Resource.Id.listadd });
                lv.Adapter = adapter;
                builder.SetView(view);
                dialog = builder.Create();
                // Opens the system Bluetooth settings, then rebuilds the list from the bonded
                // devices using the same key-to-view mapping as above.
                scanbtn.Click += (ss, ee) =>
                {
                    //清空Adapter
                    lv.Adapter = null;
                    //跳转到蓝牙设置页面
                    Intent s = new Intent("android.settings.BLUETOOTH_SETTINGS");
                    s.PutExtra(BluetoothAdapter.ExtraDiscoverableDuration, 400);
                    StartActivity(s);

                    List<BluetoothDevice> device2 = new List<BluetoothDevice>(bluetoothAdapter.BondedDevices);
                    List<IDictionary<String, Object>> datalist1 = new List<IDictionary<String, Object>>();
                    for (int i = 0; i < device2.Count; i++)
                    {
                        BluetoothDevice d = device2[i];
                        IDictionary<String, Object> item1 = new JavaDictionary<String, Object>();
                        item1["name"] = d.Name;
                        item1["add"] = d.Address;
                        datalist1.Add(item1);
                    }
                    adapter = new SimpleAdapter(this, datalist1,
                    Resource.Layout.list, new String[] { "name", "add" },
                    new int[] { Resource.Id.listname, Resource.Id.listadd });
                    lv.Adapter = adapter;
                };
                // Subscribed on the ListView inflated for this dialog, so each dialog instance
                // carries a single handler.
                lv.ItemClick += ListView_ItemClick;
                dialog.Show();
            };

            //发送打印文本
            btnprint.Click += (sender, e) =>
            {
                try
                {
                    // Trimmed first, so a label holding only whitespace counts as empty.
                    if (!String.IsNullOrEmpty(labmsg.Text.Trim()))
                    {
                        if (socket != null && socket.IsConnected)
                        {
                            System.IO.Stream outputStream = socket.OutputStream; //get the output stream
                            // A carriage return and two line feeds are appended to the trimmed
                            // text before it is encoded and written.
                            string content = labmsg.Text.Trim() + "\r\n\n";
                            byte[] cmd = System.Text.Encoding.Default.GetBytes(content);
                            outputStream.Write(cmd, 0, cmd.Length);
                            outputStream.Flush();
                        }
                        else
                        {
                            Toast.MakeText(this, GetString(Resource.String.nocon), ToastLength.Long).Show();
                        }
                    }
                    else
                    {
                        Toast.MakeText(this, "Input Data", ToastLength.Long).Show();
                        return;
                    }
                }
                catch (System.Exception)
                {

                    // Any failure while writing or flushing ends here and is reported only as a
                    // generic toast.
                    Toast.MakeText(this, "Error", ToastLength.Short).Show();
                }
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Takes the address from the tapped row's listadd TextView instead of from the adapter
        /// data, then matches it against the current bonded list.
        /// </summary>
        void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            try
            {
                View row = e.View;
                string address = row.FindViewById<TextView>(
                    Resource.Id.listadd).Text;
                //比对Mac地址
                List<BluetoothDevice> devices = new List<BluetoothDevice>(bluetoothAdapter.BondedDevices);
                for (int i = 0; i < devices.Count; i++)
                {
                    this.device = devices[i];
                    if (this.device.Address == address)
                    {
                        // Connect blocks until the link is established or throws; a failure skips
                        // the success toast and is reported by the catch block.
                        socket = this.device.CreateRfcommSocketToServiceRecord(MY_UUID_SECURE);

                        socket.Connect();
                        Toast.MakeText(this, GetString(Resource.String.iscon), ToastLength.Long).Show();
                        btncon.Text = GetString(Resource.String.iscon);
                        break;
                    }

                }
            }
            catch (System.Exception)
            {
                Toast.MakeText(this, "Error", ToastLength.Short).Show();
            }
            finally
            {
                // Runs on success, failure or no match, so the picker always closes after a tap.
                dialog.Dismiss();
            }
        }

        /// <summary>
        /// The socket is closed whenever the activity pauses, including while the settings page
        /// opened by the scan button is in front, so the user must reconnect after returning.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (socket != null && socket.IsConnected)
            {
                socket.Close();
            }
        }
    }

    public static class JavaCast
    {
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            // Looks up a public "Instance" property by reflection; the result is null when the
            // runtime type has no such property or its value is not a T.
            var propertyInfo = obj.GetType().GetProperty("Instance");
            return propertyInfo == null ? null : propertyInfo.GetValue(obj, null) as T;
        }

    }
}

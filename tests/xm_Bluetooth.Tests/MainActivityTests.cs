/*
 * Drives MainActivity through the Android stub and checks what it prints, because toasts, dialogs,
 * started activities and printer writes all go to standard output. xUnit builds a new instance for
 * each test, so each test gets a fresh activity, StringWriter and printer. Start must run first:
 * it clears any dialog left open, sets the static DefaultAdapter, redirects Console to the writer
 * and runs OnCreate. Front and Tap look in the open dialog if there is one, and otherwise in the
 * screen. Test parallelization is turned off for the assembly because Console output,
 * DefaultAdapter and AlertDialog.Showing are shared static state.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Views;
using Android.Widget;
using xm_Bluetooth;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace xm_Bluetooth.Tests
{
    public class MainActivityTests
    {
        const string Address = "00:11:22:33:44:55";
        readonly StringWriter output = new StringWriter();
        readonly MainActivity activity = new MainActivity();
        readonly BluetoothDevice printer = new BluetoothDevice { Name = "Printer A", Address = Address };

        void Start(BluetoothAdapter adapter)
        {
            // Showing is static and outlives the previous test, so a dialog still open there would
            // otherwise capture every Front lookup.
            AlertDialog.Showing?.Dismiss();
            BluetoothAdapter.DefaultAdapter = adapter;
            Console.SetOut(output);
            new Instrumentation().CallActivityOnCreate(activity, null);
        }

        void Start() => Start(new BluetoothAdapter { IsEnabled = true, BondedDevices = { printer } });

        /// <summary>
        /// Like the host's loop, this searches the dialog's views while one is showing, and the
        /// activity's views otherwise.
        /// </summary>
        T Front<T>(int id) where T : View => (AlertDialog.Showing?.View ?? activity.ContentView).FindViewById<T>(id);

        void Tap(int id) => Front<View>(id).PerformClick();

        static string Text(View view, int id) => view.FindViewById<TextView>(id).Text;

        string Text(int id) => Text(activity.ContentView, id);

        string[] Rows()
        {
            var list = Front<ListView>(Resource.Id.listView1);
            return Enumerable.Range(0, list.Adapter.Count).Select(i => list.Adapter.GetView(i, null, list))
                .Select(row => Text(row, Resource.Id.listname) + " | " + Text(row, Resource.Id.listadd)).ToArray();
        }

        void Connect()
        {
            Tap(Resource.Id.btncon);
            var list = Front<ListView>(Resource.Id.listView1);
            // Clicks row 0, which with the default Start is the only bonded device, Printer A.
            list.PerformItemClick(list.Adapter.GetView(0, null, list), 0, 0);
        }

        void Print(string text)
        {
            Front<TextView>(Resource.Id.labmsg).Text = text;
            // Clears the writer so that Output holds only what this Print writes.
            output.GetStringBuilder().Clear();
            Tap(Resource.Id.btnPrint);
        }

        string Output => output.ToString();

        [Fact]
        public void OpenMainScreenShowsTheMainLayout()
        {
            Start();
            Assert.IsType<EditText>(Front<View>(Resource.Id.labmsg));
            Assert.Equal("Connect", Text(Resource.Id.btncon));
            Assert.Equal("Print", Text(Resource.Id.btnPrint));
            Assert.Equal("File", Text(Resource.Id.btnfile));
        }

        [Theory]
        [InlineData(true, true, "")]
        [InlineData(true, false, "start activity: android.bluetooth.adapter.action.REQUEST_ENABLE android.bluetooth.adapter.extra.DISCOVERABLE_DURATION=400\n")]
        [InlineData(false, false, "toast: This phone has no Bluetooth\n")]
        public void StartChecksBluetooth(bool hasAdapter, bool enabled, string expected)
        {
            // Each InlineData row sets up a different Bluetooth state: an enabled adapter, which
            // prints nothing, a disabled one, which asks to enable Bluetooth, or none at all,
            // which shows a toast.
            Start(hasAdapter ? new BluetoothAdapter { IsEnabled = enabled } : null);
            Assert.Equal(expected, Output);
        }

        [Fact]
        public void FileButtonSaysThereIsNoFilePrinting()
        {
            Start();
            Tap(Resource.Id.btnfile);
            Assert.Equal("toast: Printing a file is not supported yet\n", Output);
        }

        [Fact]
        public void ConnectButtonListsThePairedDevices()
        {
            Start();
            Tap(Resource.Id.btncon);
            Assert.Equal("dialog: Device\n", Output);
            Assert.Equal(new[] { "Printer A | " + Address }, Rows());
            // A second Start reuses the same activity and writer, so Output keeps the earlier
            // "dialog: Device" line. The two toasts that follow are one from OnCreate and one from
            // the tap.
            Start(null);
            Tap(Resource.Id.btncon);
            Assert.EndsWith("Device\ntoast: This phone has no Bluetooth\ntoast: This phone has no Bluetooth\n", Output);
        }

        [Fact]
        public void ScanOpensTheSettingsAndListsThePairedDevicesAgain()
        {
            Start();
            Tap(Resource.Id.btncon);
            // Added after the dialog has opened, so Printer B appears in the rows only if Scan
            // reads the bonded devices again.
            BluetoothAdapter.DefaultAdapter.BondedDevices.Add(new BluetoothDevice { Name = "Printer B", Address = "AA:BB:CC:DD:EE:FF" });
            Tap(Resource.Id.btnScan);
            Assert.EndsWith("start activity: android.settings.BLUETOOTH_SETTINGS android.bluetooth.adapter.extra.DISCOVERABLE_DURATION=400\n", Output);
            Assert.Equal(new[] { "Printer A | " + Address, "Printer B | AA:BB:CC:DD:EE:FF" }, Rows());
        }

        [Theory]
        [InlineData(true, "toast: Connected\n", "Connected")]
        [InlineData(false, "toast: Error\n", "Connect")]
        public void PickingADeviceConnectsAndClosesTheDialog(bool poweredOn, string toast, string button)
        {
            printer.PoweredOn = poweredOn;
            Start();
            Connect();
            Assert.EndsWith(toast, Output);
            Assert.Equal(button, Text(Resource.Id.btncon));
            Assert.Null(AlertDialog.Showing);
        }

        [Fact]
        public void PrintSendsTheTrimmedTextToThePrinter()
        {
            Start();
            Connect();
            Print("  Hello printer ");
            // Print clears Output each time, so the assertion sees only the second call. It shows
            // the connection still works after a first print. The expected text has no leading or
            // trailing spaces and ends in the escaped CR, LF, LF.
            Print("  Hello printer ");
            Assert.Equal($"printer {Address} received: Hello printer\\r\\n\\n\n", Output);
        }

        [Theory]
        [InlineData("   ", "toast: Input Data\n")]
        [InlineData("Hello", "toast: Not connected\n")]
        public void PrintRefusesEmptyTextAndNoConnection(string text, string expected)
        {
            Start();
            Print(text);
            // Text of only spaces counts as empty. Non-empty text with no Connect first gives "Not
            // connected".
            Assert.Equal(expected, Output);
        }

        [Fact]
        public void ConnectButtonDisconnectsWhenConnected()
        {
            Start();
            Connect();
            // Drops the connect toasts, so Output holds only what the second tap of the Connect
            // button writes.
            output.GetStringBuilder().Clear();
            Tap(Resource.Id.btncon);
            Assert.Equal("toast: Not connected\n", Output);
            Assert.Equal("Not connected", Text(Resource.Id.btncon));
            Assert.Null(AlertDialog.Showing);
        }

        [Fact]
        public void LeavingTheScreenClosesTheSocket()
        {
            Start();
            Connect();
            // After the pause, printing reports "Not connected", so pausing must leave the
            // activity with no open connection.
            new Instrumentation().CallActivityOnPause(activity);
            Print("Hello");
            Assert.Equal("toast: Not connected\n", Output);
        }

        class Wrapper : Java.Lang.Object
        {
            public string Instance => "wrapped";
        }

        [Fact]
        public void JavaCastReadsTheInstanceProperty()
        {
            // Cast is expected to return the object's Instance property, and null for a plain
            // Java.Lang.Object, which has no such property.
            Assert.Equal("wrapped", new Wrapper().Cast<string>());
            Assert.Null(new Java.Lang.Object().Cast<string>());
        }
    }
}

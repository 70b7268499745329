// Stand-in for the Android platform (Mono.Android) and the Bluetooth printer: only what the app and its host
// call. It reads the app's own layouts and strings; toasts, activities, dialogs and prints go to standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Java.Util;

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Java.Util
{
    public record UUID
    {
        Guid value;

        public static UUID FromString(string name) => new UUID { value = Guid.Parse(name) };

        public override string ToString() => value.ToString();
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public class JavaDictionary<K, V> : Dictionary<K, V>
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        Resources resources;

        public Resources Resources => resources ??= new Resources(GetType().Assembly);

        public string GetString(int resId) => Resources.GetString(resId);

        public void StartActivity(Intent intent) =>
            Console.WriteLine("start activity: " + intent.Action + string.Concat(intent.extras.Select(e => $" {e.Key}={e.Value}")));
    }

    public class Intent(string action)
    {
        internal readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public string Action { get; } = action;

        public Intent PutExtra(string name, int value)
        {
            extras[name] = value;
            return this;
        }
    }
}

namespace Android.App
{
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public enum Result
    {
    }

    public class Activity : Context
    {
        // The stand-in's own: the root of the screen's views, for the host's part.
        public View ContentView { get; private set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.From(this).Inflate(layoutResID, null);

        public T FindViewById<T>(int id) where T : View => ContentView.FindViewById<T>(id);
    }

    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);

        public void CallActivityOnPause(Activity activity) => activity.OnPause();
    }

    public class AlertDialog
    {
        // The stand-in's own: the dialog in front of the screen, null when none is, for the host's part.
        public static AlertDialog Showing { get; private set; }

        string title;

        public View View { get; private set; }

        public void Show()
        {
            Showing = this;
            Console.WriteLine("dialog: " + title);
        }

        public void Dismiss() => Showing = Showing == this ? null : Showing;

        public class Builder(Context context)
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder SetTitle(string title)
            {
                dialog.title = title;
                return this;
            }

            public Builder SetIcon(int iconId)
            {
                // The real builder shows the icon in the dialog; this stub only looks up the
                // drawable file, throwing NotFoundException if it is missing.
                context.Resources.GetDrawable(iconId);
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.Content.Res
{
    public class Resources(Assembly app)
    {
        public class NotFoundException(string message) : Exception(message)
        {
        }

        readonly Type ids = app.GetTypes().First(t => t.Name == "Resource");

        internal int GetIdentifier(string name, string type) =>
            (int)(ids.GetNestedType(type).GetField(name)?.GetValue(null) ?? throw new NotFoundException($"No resource {type}.{name}"));

        string Name(int id, string type) =>
            ids.GetNestedType(type).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name
            ?? throw new NotFoundException($"Resource ID #0x{id:x}");

        static string File(string folder, string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", folder);
            return (Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null)
                ?? throw new NotFoundException($"No file Resources/{folder}/{name}");
        }

        public string GetString(int id)
        {
            string name = Name(id, "String");
            return XElement.Load(File("values", "Strings")).Elements().FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value
                ?? throw new NotFoundException($"String resource ID #0x{id:x} ({name})");
        }

        public string GetDrawable(int id) => File("drawable", Name(id, "Drawable"));

        public XElement GetLayout(int id) => XElement.Load(File("layout", Name(id, "Layout")));
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            // Returns true even when no Click handler is attached, unlike Android, whose
            // performClick returns false when no listener was called.
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)Find(id);

        internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater(Resources resources)
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        public static LayoutInflater From(Context context) => new LayoutInflater(context.Resources);

        /// <summary>
        /// The root argument is ignored, so the view is never attached to a parent. Android
        /// attaches the view to a non-null root and returns that root instead.
        /// </summary>
        public View Inflate(int resource, ViewGroup root) => Create(resources.GetLayout(resource));

        View Create(XElement element)
        {
            string name = element.Name.LocalName, id = (string)element.Attribute(android + "id"), text = (string)element.Attribute(android + "text");
            Type type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t))
                ?? throw new InvalidOperationException($"Error inflating class {name}");
            var view = (View)Activator.CreateInstance(type);
            if (id != null)
            {
                view.Id = resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "Id");
            }
            if (view is Android.Widget.TextView textView && text != null)
            {
                textView.Text = text.StartsWith("@string/") ? resources.GetString(resources.GetIdentifier(text.Substring(8), "String")) : text;
            }
            foreach (XElement child in element.Elements())
            {
                ((ViewGroup)view).children.Add(Create(child));
            }
            return view;
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; } = "";
    }

    public class Button : TextView
    {
    }

    public class EditText : TextView
    {
    }

    public class LinearLayout : ViewGroup
    {
    }

    public class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs(View view) : EventArgs
        {
            public View View { get; } = view;
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(view));
            return ItemClick != null;
        }
    }

    public class ListView : AdapterView
    {
        public SimpleAdapter Adapter { get; set; }
    }

    public class SimpleAdapter(Context context, IList<IDictionary<string, object>> data, int resource, string[] from, int[] to)
    {
        public int Count => data.Count;

        /// <summary>
        /// convertView is ignored, so a new row is inflated on every call. Android's SimpleAdapter
        /// reuses a non-null convertView.
        /// </summary>
        public View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = LayoutInflater.From(context).Inflate(resource, null);
            for (int i = 0; i < to.Length; i++)
            {
                row.FindViewById<TextView>(to[i]).Text = data[position][from[i]]?.ToString() ?? "";
            }
            return row;
        }
    }

    public enum ToastLength
    {
        Short,
        Long
    }

    public class Toast
    {
        string text;

        /// <summary>
        /// The duration is dropped; the toast only prints its text when Show is called.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Console.WriteLine("toast: " + text);
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public const string ExtraDiscoverableDuration = "android.bluetooth.adapter.extra.DISCOVERABLE_DURATION";

        // Null on a phone without Bluetooth; the host's part sets it up.
        public static BluetoothAdapter DefaultAdapter { get; set; }

        public bool IsEnabled { get; set; }

        public ICollection<BluetoothDevice> BondedDevices { get; } = new List<BluetoothDevice>();
    }

    public class BluetoothDevice
    {
        public string Name { get; set; }

        public string Address { get; set; }

        // The stand-in's own: whether the printer is switched on.
        public bool PoweredOn { get; set; } = true;

        public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid) => new BluetoothSocket(this, uuid);
    }

    public class BluetoothSocket(BluetoothDevice device, UUID uuid)
    {
        static readonly UUID serialPort = UUID.FromString("00001101-0000-1000-8000-00805F9B34FB");

        public bool IsConnected { get; private set; }

        public Stream OutputStream => new Output(this, device);

        public void Connect() =>
            IsConnected = device.PoweredOn && uuid == serialPort ? true : throw new IOException("read failed, socket might closed or timeout");

        public void Close() => IsConnected = false;

        class Output(BluetoothSocket socket, BluetoothDevice printer) : MemoryStream
        {
            public override void Write(byte[] buffer, int offset, int count)
            {
                if (!socket.IsConnected)
                {
                    throw new IOException("socket closed");
                }
                // Nothing is sent over the air. Each write is printed with CR and LF escaped, so
                // one print stays on one line of output.
                string text = Encoding.Default.GetString(buffer, offset, count).Replace("\r", "\\r").Replace("\n", "\\n");
                Console.WriteLine($"printer {printer.Address} received: {text}");
            }

            protected override void Dispose(bool disposing)
            {
                socket.Close();
                base.Dispose(disposing);
            }
        }
    }
}

// Stand-in for the Android platform: the host's own small screen, run when the app brings no Resource class or resources,
// so the host can show that its lifecycle, inflation, events and dialogs work.
using System;
using System.IO;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace AndroidHost
{
    internal static class SelfTest
    {
        const string Layout = @"<LinearLayout xmlns:android=""http://schemas.android.com/apk/res/android"">
  <TextView android:id=""@+id/greeting"" android:text=""@string/hello"" />
  <EditText android:id=""@+id/name"" android:hint=""Your name"" />
  <CheckBox android:id=""@+id/loud"" android:text=""Loud"" />
  <Button android:id=""@+id/greet"" android:text=""Greet"" />
  <ListView android:id=""@+id/list"" android:entries=""@array/colours"" />
</LinearLayout>";

        internal static void Boot()
        {
            // Unlike an Android app, whose resources are built into its package and reached
            // through a generated Resource class, here the layout and strings are written as XML
            // under the host's home folder at run time, and ids are then looked up by name.
            var res = Path.Combine(HostDevice.Home, "selftest-res");
            Directory.CreateDirectory(Path.Combine(res, "layout"));
            Directory.CreateDirectory(Path.Combine(res, "values"));
            File.WriteAllText(Path.Combine(res, "layout", "selftest.xml"), Layout);
            File.WriteAllText(Path.Combine(res, "values", "strings.xml"),
                "<resources><string name=\"app\">Host self-test</string><string name=\"hello\">Hello</string><string-array name=\"colours\"><item>red</item><item>green</item></string-array></resources>");
            ResourceTable.LoadFolder(res);
            HostDevice.UseDefaultApplication();
            HostDevice.LauncherActivity = typeof(Screen);
            HostDevice.Application.StartActivity(HostDevice.LauncherIntent());
        }

        [Activity(Label = "@string/app", MainLauncher = true)]
        internal sealed class Screen : Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                SetContentView(ResourceTable.GetId("layout", "selftest"));
                var name = FindViewById<EditText>(ResourceTable.GetId("id", "name"));
                var loud = FindViewById<CheckBox>(ResourceTable.GetId("id", "loud"));
                FindViewById<Button>(ResourceTable.GetId("id", "greet")).Click += (s, e) =>
                    new AlertDialog.Builder(this).SetTitle("Greeting").SetMessage((loud.Checked ? "HELLO " : "Hello ") + name.Text)
                        .SetPositiveButton(Android.Resource.String.Ok, (d, a) => FindViewById<TextView>(ResourceTable.GetId("id", "greeting")).Text = "Greeted " + name.Text)
                        .SetNegativeButton(Android.Resource.String.Cancel, (d, a) => { })
                        .Show();
                FindViewById<ListView>(ResourceTable.GetId("id", "list")).ItemClick += (s, e) => Toast.MakeText(this, "picked row " + e.Position, ToastLength.Short).Show();
            }
        }
    }
}

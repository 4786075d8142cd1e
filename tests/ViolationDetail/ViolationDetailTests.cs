using System;
using System.IO;
using System.Threading.Tasks;
using QuameFen.Tests.Start;
using Xunit;
using Xunit.Abstractions;

namespace QuameFen.Tests.ViolationDetail
{
    [Collection("BackEnd")]
    public class ViolationDetailTests
    {
        static void Log(string s) => System.IO.File.AppendAllText("/tmp/vd_screens.txt", s + "\n-----\n");

        [Fact]
        public async Task Explore()
        {
            using var device = new StartHost();
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", Path.Combine(device.Home, "dropbox"));
            Directory.CreateDirectory(Path.Combine(device.Home, "camera"));
            File.WriteAllBytes(Path.Combine(device.Home, "camera", "plate.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 });
            using var host = device.Boot();
            var v = await ViolationDetailHost.OpenMenu(host, 2002, "TOW6006");
            foreach (var a in new[] {
                "item viewList 3", "tap ranger_pp_violation_tow_status_fragment_button_edit", "wait 1", "item frm_tow_status_spinner_status 2", "type frm_tow_status_text_dropped 75", "tap frm_tow_status_button_save", "dialog Cancel", "type frm_tow_status_text_dropped ", "wait 1", "tap frm_tow_status_button_save", "wait 1", "show",
                "tap ranger_pp_violation_tow_status_fragment_button_edit", "wait 1", "item frm_tow_status_spinner_status 1", "item frm_tow_status_spinner_lot 1", "type frm_tow_status_text_ticket T-55", "tap frm_tow_status_button_save", "wait 2", "back", "wait 1",
                "item viewList 4", "tap btnBad", "tap ranger_edit_validitation_field_save_button", "wait 1", "back", "wait 1",
                "item viewList 5", "item ranger_pp_violation_location_map_map 0", "back", "wait 1",
                "item viewList 0", "tap ranger_violation_picture_take_button", "wait 2", "back", "wait 1",
                "item viewList 2", "tap ranger_violation_picture_take_button", "wait 2", "back", "wait 1",
                })
            {
                Log("> " + a + "\n" + host.Act(a));
            }
        }
    }
}

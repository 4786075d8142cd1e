/*
 * Lets a user photograph a vehicle, send the picture for plate recognition and see the outcome.
 * Tapping the image takes a downsized rear-camera photo, decodes it into a bitmap and keeps that
 * bitmap in the image view's Tag. The Recognize button reads the Tag and has
 * OpenAlprRecognizeBytes encode it as base64 PNG and post it through the Refit client built in the
 * constructor. It then parses the returned JSON into RecognizeResult and writes a status line, a
 * one-line plate summary and the indented raw JSON to three text views. The Tag is the only state
 * the two click handlers share, so a photo must exist before recognition runs.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RalvoBex.Legacy.Droid.UI.LprDemo.OpenAlpr;
using RalvoBex.Legacy.Droid.UI.LprDemo.OpenAlpr.Models;
using QuameFen.Shared.Core.Models.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using Refit;

namespace RalvoBex.Legacy.Droid.UI.LprDemo {
    public class LprDemoFragment : BaseFragment {
        private const string OPENALPR_BASE_URL = "https://api.openalpr.com/v3";
        private const string OPENALPR_SECRET_KEY = "YOUR_OPENALPR_SECRET_KEY";

        private const string SAMPLE_JSON = "{\"uuid\": \"\", \"data_type\": \"alpr_results\", \"epoch_time\": 1602684044000, \"processing_time\": {\"plates\": 60.624393463134766, \"total\": 386.79899999988265}, \"vehicles\": [{\"y\": 91, \"x\": 128, \"height\": 2841, \"width\": 3388}], \"img_height\": 3024, \"img_width\": 4032, \"results\": [{\"plate\": \"zzP7A\", \"confidence\": 94.92672729492188, \"region_confidence\": 99, \"vehicle_region\": {\"y\": 91, \"x\": 128, \"height\": 2841, \"width\": 3388}, \"region\": \"us-fl\", \"plate_index\": 0, \"processing_time_ms\": 8.239108085632324, \"candidates\": [{\"matches_template\": 0, \"plate\": \"zzP7A\", \"confidence\": 94.92672729492188}], \"coordinates\": [{\"y\": 1557, \"x\": 1492}, {\"y\": 1145, \"x\": 2397}, {\"y\": 1781, \"x\": 2512}, {\"y\": 2254, \"x\": 1597}], \"vehicle_detected\": true, \"matches_template\": 0, \"requested_topn\": 10}], \"credits_monthly_used\": 14, \"version\": 3, \"credits_monthly_total\": 50, \"error\": false, \"regions_of_interest\": [{\"y\": 0, \"x\": 0, \"height\": 3024, \"width\": 4032}], \"credit_cost\": 1}";

        /// <summary>
        /// Refit-generated client, created once per fragment instance and called from the
        /// background task in OpenAlprRecognizeBytes.
        /// </summary>
        protected IOpenAlprApi OpenAlprApi { get; }

        public LprDemoFragment () {
            // The base address comes from OpenAlprService.GetBaseUrl(), and every request passes
            // through HttpLoggingHandler.
            var httpClient = new HttpClient(new HttpLoggingHandler(null)) {
                BaseAddress = new Uri(RalvoBex.Legacy.Droid.WebServices.OpenAlpr.OpenAlprService.GetBaseUrl())
            };
            OpenAlprApi = RestService.For<IOpenAlprApi>(httpClient);
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Bundle oBundle) {
            Logger.Trace("[LprDemoFragment:UfPrepareForm]");
            // Passing false inflates the layout without attaching it to the container; the
            // returned view is handed back to the caller.
            View poMainView = oInflater.Inflate(Resource.Layout.ranger_lpr_demo_fragment, oContainer, false);
            return poMainView;
        }

        public override void UfInitializeForm(View oView, Bundle oBundle) {
            base.UfInitializeForm(oView, oBundle);
            Logger.Trace("[LprDemoFragment:UfInitializeForm]");
            
            ImageView imageView = oView.FindViewById<ImageView>(Resource.Id.imgTakePhoto);
            if (imageView != null) {
                // Removing the handler before adding it keeps exactly one subscription if the form
                // is initialized again on the same view, so one tap never fires the handler twice.
                imageView.Click -= ImageView_Click;
                imageView.Click += ImageView_Click;
                imageView.SetImageResource(Resource.Drawable.assistant_button_background);
            }

            Button btnRecognize = oView.FindViewById<Button>(Resource.Id.btnRecognize);
            if (btnRecognize != null) {
                btnRecognize.Click -= BtnRecognize_Click;
                btnRecognize.Click += BtnRecognize_Click;
            }
        }

        private async void ImageView_Click (object sender, EventArgs e) {
            Logger.Trace("[LprDemoFragment:ImageView_Click] Clicked");
            // The media plugin must finish initializing before its camera availability flags are
            // read.
            await CrossMedia.Current.Initialize();

            if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported) {
                Logger.Trace("[LprDemoFragment:ImageView_Click] Take Photo");
                // CompressionQuality 20 and CustomPhotoSize 20 (a percentage of the original size
                // in the Media plugin) keep the photo small. For example, a 4000x3000 capture
                // becomes about 800x600 before decoding, which also keeps the later upload small.
                MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() {
                    Directory = "TEMP",
                    CompressionQuality = 20,
                    PhotoSize = PhotoSize.Custom,
                    CustomPhotoSize = 20,
                    DefaultCamera = CameraDevice.Rear
                });
                // A null file means no photo was taken, for example the user cancelled the camera.
                // The previous image and Tag stay as they were.
                if (file != null) {
                    Logger.Trace("[LprDemoFragment:ImageView_Click] file.Path=" + file.Path);
                    ImageView imageView = View.FindViewById<ImageView>(Resource.Id.imgTakePhoto);
                    if (imageView != null) {
                        var bm = BitmapFactory.DecodeStream(file.GetStream());
                        imageView.SetImageBitmap(bm);
                        // Storing the bitmap in Tag is how BtnRecognize_Click finds the photo to
                        // send.
                        imageView.Tag = bm;
                        Logger.Trace($"[LprDemoFragment:ImageView_Click] bm dimensions = {bm.Width}x{bm.Height}");
                        Logger.Trace($"[LprDemoFragment:ImageView_Click] bm.ByteCount={bm.ByteCount:#,##0}");
                    }
                    // The bitmap has already been decoded from the stream, so the media file is
                    // released here.
                    file.Dispose();
                }
            }
            Logger.Trace("[LprDemoFragment:ImageView_Click] Picture set!");
        }

        /// <summary>
        /// Runs the full recognize flow: it checks that a photo exists, disables input, times the
        /// remote call and parsing, maps the outcome to a summary line and then re-enables input.
        /// </summary>
        private async void BtnRecognize_Click (object sender, EventArgs e) {
            string resultJson = null;
            RecognizeResult recognizeResult = null;
            
            Logger.Trace("[LprDemoFragment:BtnRecognize_Click]");
            ImageView imageView = View.FindViewById<ImageView>(Resource.Id.imgTakePhoto);
            Button btnRecognize = View.FindViewById<Button>(Resource.Id.btnRecognize);
            TextView tvStatus = View.FindViewById<TextView>(Resource.Id.tvStatus);
            TextView tvPlate = View.FindViewById<TextView>(Resource.Id.tvPlate);
            TextView tvDetail = View.FindViewById<TextView>(Resource.Id.tvDetail);

            // With no stored bitmap, nothing is sent. The dialog asks for a photo and the handler
            // returns without touching the other controls.
            if (imageView.Tag == null) {
                new Android.App.AlertDialog.Builder(Activity)
                    .SetTitle("No Photo")
                    .SetMessage("Please tap the image to take a photo.")
                    .SetPositiveButton("OK", (senderAlert, args) => {
                        Logger.Trace("[RangerLoginFragment:PerformLogin] OK Pressed");
                    })
                    .Show();
                return;
            }

            tvStatus.Text = "Processing...";
            tvPlate.Text = "";
            tvDetail.Text = "";
            // Disabling both the image and the button stops a new photo or a second request while
            // this one is in flight. Both try blocks swallow exceptions, so the controls are
            // always re-enabled at the end.
            imageView.Enabled = false;
            btnRecognize.Enabled = false;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            try {
                Bitmap bitmap = null;
                if (imageView != null) {
                    bitmap = (Bitmap)imageView.Tag;
                }
                Logger.Trace($"[LprDemoFragment:BtnRecognize_Click] bitmap={bitmap}" );
                if (bitmap != null) {
                    Logger.Trace("[LprDemoFragment:BtnRecognize_Click] Recognize");
                    // Only the Result string is used. A failed call yields null, which falls
                    // through to "No response from server".
                    resultJson = (await OpenAlprRecognizeBytes(bitmap)).Result;
                }
            } catch (Exception ex1){
                Logger.Trace($"[LprDemoFragment:BtnRecognize_Click] EXCEPTION EX1={ex1}" );
            }
            
            // Parsing has its own try block, so a malformed body still leaves resultJson available
            // for display in tvDetail.
            try {
                if (resultJson != null) {
                    Logger.Trace("[LprDemoFragment:BtnRecognize_Click] Parse JSON");
                    recognizeResult = JsonConvert.DeserializeObject<RecognizeResult>(resultJson);
                }
            } catch (Exception ex2) {
                Logger.Trace($"[LprDemoFragment:BtnRecognize_Click] EXCEPTION EX2={ex2}");
            }

            // The elapsed time covers encoding, upload, recognition and parsing; for example, 2.46
            // s is shown as "Completed in 2.5 seconds".
            sw.Stop();
            string platenumber = null;
            // Outcomes are checked in order. No parsed object gives "No response from server" and
            // a blank error field gives "Invalid response from server". An error equal to "false"
            // in any letter case gives the first result or "No result found". Any other error text
            // gives "Error: " plus that text.
            if (recognizeResult != null) {
                if (!string.IsNullOrWhiteSpace(recognizeResult.Error)) {
                    if (recognizeResult.Error.Equals("false", StringComparison.OrdinalIgnoreCase)) {
                        if (recognizeResult.Results != null && recognizeResult.Results.Count > 0 && !string.IsNullOrWhiteSpace(recognizeResult.Results[0].Plate)) {
                            // Only the first result is shown. For example, plate "ABC123", region
                            // "us-ca" and confidence 94.926 give "ABC123, us-ca, 94.9%".
                            platenumber = $"{recognizeResult.Results[0].Plate}, {recognizeResult.Results[0].Region}, {recognizeResult.Results[0].Confidence:0.#}%";
                        } else {
                            platenumber = "No result found";
                        }
                    } else {
                        platenumber = "Error: " + recognizeResult.Error;
                    }
                } else {
                    platenumber = "Invalid response from server";
                }
            } else {
                platenumber = "No response from server";
            }

            tvStatus.Text = $"Completed in {sw.Elapsed.TotalSeconds:0.#} seconds";
            tvPlate.Text = platenumber;
            // Shows the raw response pretty-printed, or exactly as received if it cannot be parsed
            // as JSON.
            tvDetail.Text = FormatJson(resultJson);

            imageView.Enabled = true;
            btnRecognize.Enabled = true;
            Logger.Trace("[LprDemoFragment:BtnRecognize_Click] result=" + resultJson);
        }

        /// <summary>
        /// Moves image encoding and the HTTP call onto a background task and passes the outcome
        /// back through a TaskCompletionSource. Success is true only when a response string
        /// arrived.
        /// </summary>
        public async Task<ExecuteResult<string>> OpenAlprRecognizeBytes (Bitmap bitmap) {
            var tcs = new TaskCompletionSource<string>();
            Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes]");
            // The started task is not awaited. The caller waits on tcs.Task instead, which the
            // lambda completes on both the success path and the exception path.
            Task.Factory.StartNew(async () => {
                Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes] Separate thread");
                try {
                    byte[] bitmapData = null;
                    string bitmapEncoded = null;
                    Logger.Trace($"[LprDemoFragment:OpenAlprRecognizeBytes] bitmap={bitmap}");
                    if (bitmap != null) {
                        using (var stream = new System.IO.MemoryStream()) {
                            // PNG is lossless, so Android ignores the quality value 30. The byte
                            // count depends on the bitmap's pixel dimensions and content.
                            bitmap.Compress(Bitmap.CompressFormat.Png, 30, stream);
                            bitmapData = stream.ToArray();
                        }
                    }
                    Logger.Trace($"[LprDemoFragment:OpenAlprRecognizeBytes] bitmapData?.length={bitmapData?.Length:#,##0}");
                    if (bitmapData != null) {
                        // Base64 grows the payload by 4/3; for example, 300,000 PNG bytes become
                        // 400,000 characters.
                        bitmapEncoded = Convert.ToBase64String(bitmapData);
                    }
                    Logger.Trace($"[LprDemoFragment:OpenAlprRecognizeBytes] bitmapEncoded?.length={bitmapEncoded?.Length:#,##0}");

                    Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes] Recognize");
                    var result = await OpenAlprApi.RecognizeBytes(bitmapEncoded, OPENALPR_SECRET_KEY, "us");
                    tcs.SetResult(result);
                } catch (Exception) {
                    // Any failure, from compression or from the API call, reaches the caller as a
                    // null result instead of an exception.
                    tcs.SetResult(null);
                }
            });
            Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes] Waiting... Now=" + DateTime.Now.ToString("O"));
            string result2 = await tcs.Task;
            Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes] Wait complete Now=" + DateTime.Now.ToString("O"));
            Logger.Trace("[LprDemoFragment:OpenAlprRecognizeBytes] result=" + result2);
            return new ExecuteResult<string> { 
                Success = (result2 != null),
                Result = result2
            };
        }

        /// <summary>
        /// Round-trips the JSON through Newtonsoft to write it back out indented. If parsing or
        /// serializing throws, the input is returned unchanged.
        /// </summary>
        private static string FormatJson (string json) {
            string result = json;
            try {
                var parsedJson = JsonConvert.DeserializeObject(json);
                result = JsonConvert.SerializeObject(parsedJson, Formatting.Indented);
            } catch (Exception) {
                ;
            }
            return result;
        }
    }
}

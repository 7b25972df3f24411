/*
 * Android renderers for Xamarin.Forms controls, registered through the assembly ExportRenderer
 * attributes, so every matching element gets them. The camera renderer forwards element requests
 * to a native preview. It turns each capture into a scaled, rotated JPEG file with optional GPS
 * EXIF data and a thumbnail, and hands the work back as a task. Text, label and picker renderers
 * set fonts, colours, keyboard and input behaviour, some of it depending on the running
 * application and on whether a physical keyboard is reported. Focus renderers pass focus to inner
 * fields. The page renderer fades pages in and out and registers focusable native views in a list
 * shared through the KeyboardActivity, removing its own entries on dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.ExifInterface.Media;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Brironix.VelroDex.Common.Android.Controls;
using Brironix.VelroDex.Common.Android.Interfaces;
using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects;
using Brironix.VelroDex.Common.UI;
using Brironix.VelroDex.Common.Util;
using Button = Xamarin.Forms.Button;
using View = Android.Views.View;
using Color = Android.Graphics.Color;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexCamera), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexCameraRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Button), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.ButtonCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Label), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexSourceSansProRegularLabelCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.EditorCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexLabel), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexLabelCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.DatePickerCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.FocusableStackLayout), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.FocusableStackLayoutCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.BarcodeScanningInput), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.BarcodeScanningInputCustomRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.VelroDexContentPage), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexContentPageRenderer))]
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.BasePicker), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.VelroDexPickerCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
    #region VelroDexCameraRenderer
    /// <summary>
    /// Bridges a VelroDexCamera element to a native camera preview. Take-picture and flash requests
    /// go to the preview, and each raw capture comes back through OnPictureTaken, is processed off
    /// the UI thread and is handed to the element as a task.
    /// </summary>
    public class VelroDexCameraRenderer : ViewRenderer<VelroDexCamera, AbstractCameraPreview>
    {
        /// <summary>
        /// Created once per renderer, when no native control exists yet. It is shared by every
        /// handler and released on dispose.
        /// </summary>
        private AbstractCameraPreview androidCameraPreview;
        private VelroDexCamera velroDexCamera;
        private readonly Context localContext;

        public VelroDexCameraRenderer(Context context) : base(context)
        {
            localContext = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<VelroDexCamera> e)
        {
            base.OnElementChanged(e);
            // Handlers are detached from the old element before any are attached for the new one,
            // so a reused renderer never holds two subscriptions per event.
            if (e.OldElement != null)
            {
                androidCameraPreview?.Release();
                velroDexCamera.TakePictureRequested -= OnTakePictureRequested;
                androidCameraPreview.PictureTaken -= OnPictureTaken;
                velroDexCamera.FlashRequested -= OnFlashRequested;
            }

            if (e.NewElement != null)
            {
                velroDexCamera = Element;
                // The native preview is built only once; later element changes reuse the existing
                // Control and only re-subscribe.
                if (Control == null)
                {
                    androidCameraPreview = new Android.Controls.CameraPreview(localContext);
                    SetNativeControl(androidCameraPreview);
                }

                // The element learns from the preview whether a flash is available each time it is
                // bound.
                velroDexCamera.HasFlash = androidCameraPreview.HasFlash();
                velroDexCamera.TakePictureRequested += OnTakePictureRequested;
                androidCameraPreview.PictureTaken += OnPictureTaken;
                velroDexCamera.FlashRequested += OnFlashRequested;
            }
        }

        /// <summary>
        /// Builds the destination path under the public DCIM/Camera directory, creating the
        /// directory when it is missing. The yyyyMMddHHmmss format gives img_ plus fourteen digits
        /// plus .jpg, so two captures in the same second get the same name, and FileMode.Create
        /// later overwrites the earlier file.
        /// </summary>
        public async Task<string> GetPathForNewFile(System.DateTime dateTime)
        {
            // Makes the rest of the method run as a continuation, so the caller gets a task back
            // before any directory work starts.
            await Task.Yield();
            var mediaStorageDir = new Java.IO.File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDcim), "Camera");
            if (!mediaStorageDir.Exists())
            {
                mediaStorageDir.Mkdirs();
            }

            string timestamp = dateTime.ToString("yyyyMMddHHmmss");
            return System.IO.Path.Combine(mediaStorageDir.AbsolutePath, "img_" + timestamp + ".jpg");
        }

        /// <summary>
        /// Computes thumbnail pixel sizes that keep the aspect ratio. The results are out
        /// parameters in height, width order.
        /// </summary>
        private static void GetScaledSizes(Bitmap image, float maximudWidth, float maximumHeight, out int newHeight, out int newWidth)
        {
            var originalWidth = (float)image.Width;
            var originalHeight = (float)image.Height;

            // Compares areas, not sides: an image whose pixel count is below the bounding area
            // keeps its size even when one side exceeds the limit. For example, 300x100 against
            // 200x200 (30000 < 40000) stays 300x100.
            if (originalWidth * originalHeight < maximudWidth * maximumHeight)
            {
                newHeight = (int)originalHeight;
                newWidth = (int)originalWidth;
                return;
            }

            float ratio;
            // Landscape images fit the width; portrait and square images fit the height. For
            // example, 1600x1200 into 200 gives a ratio of 0.125 and a 200x150 result.
            if (originalWidth > originalHeight)
            {
                ratio = maximudWidth / originalWidth;
            }
            else
            {
                ratio = maximumHeight / originalHeight;
            }

            newHeight = (int)Math.Round(originalHeight * ratio);
            newWidth = (int)Math.Round(originalWidth * ratio);
        }

        /// <summary>
        /// Same rule as GetScaledSizes, but returns the ratio for use in a Matrix; 1 means no
        /// downscaling. For example, 4000x3000 against 1024 gives 0.256, while 800x600 gives 1
        /// because 480000 &lt; 1048576.
        /// </summary>
        private static float GetScaleFactor(Bitmap image, float maximudWidth, float maximumHeight)
        {
            var originalWidth = (float)image.Width;
            var originalHeight = (float)image.Height;

            if (originalWidth * originalHeight < maximudWidth * maximumHeight)
            {
                return 1f;
            }

            if (originalWidth > originalHeight)
            {
                return maximudWidth / originalWidth;
            }

            return maximumHeight / originalHeight;
        }

        /// <summary>
        /// Runs the whole pipeline on a thread-pool task. It decodes the bytes, scales and rotates
        /// them in one matrix pass, and writes a JPEG to the new path. It then adds GPS EXIF data,
        /// reads the saved file back as Photo and builds a JPEG thumbnail from the processed
        /// bitmap.
        /// </summary>
        private Task<PictureTakenEventArgs> ProcessImage(byte[] imageData, int compressionQuality, int maxDimension, int rotationDegrees, int thumbnailSize, int thumbnailCompressionQuality, global::Android.Locations.Location gpsInfo)
        {
            return Task.Run(async () =>
            {
                var pictureTakenArgs = new PictureTakenEventArgs();
                pictureTakenArgs.Path = await GetPathForNewFile(pictureTakenArgs.DateTimeTaken);

                // When the path is empty, nothing is decoded or written and the args come back
                // without Photo or Thumbnail.
                if (pictureTakenArgs.Path != string.Empty)
                {
                    using (var originalImage = await BitmapFactory.DecodeByteArrayAsync(imageData, 0, imageData.Length))
                    {
                        Matrix matrix = new Matrix();
                        var scaleFactor = GetScaleFactor(originalImage, maxDimension, maxDimension);
                        // Scale is added only when shrinking, so images already inside the area
                        // limit are never enlarged.
                        if (scaleFactor < 1)
                        {
                            matrix.PostScale(scaleFactor, scaleFactor);
                        }

                        // The scale comes before the rotation in the matrix. Because the scale is
                        // uniform, the order does not change the final size, but a rotation of 90
                        // or 270 swaps the result's width and height.
                        if (rotationDegrees != 0)
                        {
                            matrix.PostRotate(rotationDegrees);
                        }

                        // Filtering smooths the scaled pixels. The source bitmap is disposed only
                        // when the outer using ends, after the processed copy exists.
                        using (var processedImage = Bitmap.CreateBitmap(originalImage, 0, 0, originalImage.Width, originalImage.Height, matrix, true))
                        {
                            pictureTakenArgs.DateTimeTaken = System.DateTime.Now;
                            // The stream is closed by its using block before ExifInterface opens
                            // the same path, so the EXIF rewrite sees the complete JPEG.
                            using (var newFile = new FileStream(pictureTakenArgs.Path, FileMode.Create))
                            {
                                await processedImage.CompressAsync(Bitmap.CompressFormat.Jpeg, compressionQuality, newFile);
                            }

                            // GPS tags are written into the saved file after compression, because
                            // Bitmap.Compress writes no EXIF data; SaveAttributes rewrites the
                            // file in place.
                            if (gpsInfo != null)
                            {
                                var f = new ExifInterface(pictureTakenArgs.Path);
                                f.SetGpsInfo(gpsInfo);
                                f.SaveAttributes();
                            }

                            // Photo is read back from disk rather than taken from the compression
                            // stream, so it carries the EXIF GPS block.
                            pictureTakenArgs.Photo = File.ReadAllBytes(pictureTakenArgs.Path);
                            // The thumbnail comes from the already rotated and scaled bitmap, so
                            // it has the same orientation as the photo. With thumbnailSize 200, a
                            // 1024x768 result becomes 200x150; filtering is off for this scale.
                            GetScaledSizes(processedImage, thumbnailSize, thumbnailSize, out var newHeight, out var newWidth);
                            using (var thumbnailImage = Bitmap.CreateScaledBitmap(processedImage, newWidth, newHeight, false))
                            {
                                using (var ms = new MemoryStream())
                                {
                                    await thumbnailImage.CompressAsync(Bitmap.CompressFormat.Jpeg, thumbnailCompressionQuality, ms);
                                    pictureTakenArgs.Thumbnail = ms.ToArray();
                                }
                            }
                        }
                    }
                }

                return pictureTakenArgs;
            });
        }

        private void OnFlashRequested(object sender, bool e)

        {
            androidCameraPreview.SwitchFlash(e);
        }

        /// <summary>
        /// Only triggers capture; the result arrives later through the preview's PictureTaken
        /// event.
        /// </summary>
        private void OnTakePictureRequested(object sender, EventArgs e)
        {
            androidCameraPreview.TakePicture();
        }

        /// <summary>
        /// An async void event handler. It awaits the element's GPS lookup and converts the result
        /// to an Android Location with provider gps, where a missing altitude becomes 0. It then
        /// starts ProcessImage and passes the running task, not its result, to the element's
        /// Invoke. Quality and size settings are read from the element at the moment of capture.
        /// </summary>
        private async void OnPictureTaken(object sender, PictureTakenEventArgs e)
        {
            global::Android.Locations.Location androidLocation = null;
            var location = await velroDexCamera.GetGpsInfo();
            if (location != null)
            {
                androidLocation = new global::Android.Locations.Location("gps")
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Altitude = location.Altitude ?? 0,
                };
            }

            var pictureResultTask = ProcessImage(e.Photo, velroDexCamera.CompressionQuality, velroDexCamera.PictureMaxDimension, e.RotationDegrees, velroDexCamera.ThumbnailsSize, velroDexCamera.ThumbnailQuality, androidLocation);
            velroDexCamera.Invoke(pictureResultTask);
        }

        /// <summary>
        /// Releases the native preview on explicit disposal only; the finaliser path, with
        /// disposing false, leaves it alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                androidCameraPreview.Release();
            }

            base.Dispose(disposing);
        }
    }
    #endregion
    #region ButtonCustomRenderer
    /// <summary>
    /// Applies to every Xamarin.Forms Button in the app. Each native button created goes through
    /// the SetDPadNoID extension before it is returned.
    /// </summary>
    public class ButtonCustomRenderer : ButtonRenderer
    {
        public ButtonCustomRenderer(global::Android.Content.Context context) : base(context)
        { }

        protected override global::Android.Widget.Button CreateNativeControl()
        {
            global::Android.Widget.Button button = base.CreateNativeControl();
            button.SetDPadNoID();
            return button;
        }
    } 
    #endregion

    #region VelroDexSourceSansProRegularLabelCustomRenderer
    /// <summary>
    /// Registered for every Xamarin.Forms Label. It sets Source Sans Pro Regular unless the label
    /// already uses one of seven recognised font strings.
    /// </summary>
    public class VelroDexSourceSansProRegularLabelCustomRenderer : LabelRenderer
    {
        public VelroDexSourceSansProRegularLabelCustomRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // A null or empty FontFamily fails every check and is replaced too. Writing
                // FontFamily on the element raises a property change that the base LabelRenderer
                // applies to the native TextView.
                if (!IsMDIcon(e.NewElement.FontFamily) && !IsSourceSansProRegular(e.NewElement.FontFamily) && !IsSourceSansProBold(Element.FontFamily) && !IsSourceSansProLight(e.NewElement.FontFamily) && !IsSourceSourceSerifPro(Element.FontFamily) && !IsSourceSerifProLight(Element.FontFamily) && !IsSourceSerifProBold(Element.FontFamily))
                {
                    e.NewElement.FontFamily = "SourceSansPro-Regular.ttf#Source Sans Pro Regular";
                }
            }
        }

        /// <summary>
        /// Each of these helpers is an exact, case-sensitive comparison against one file#family
        /// string; null or empty input gives false.
        /// </summary>
        private bool IsMDIcon(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("materialdesignicons-webfont.ttf#Material Design Icons"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSansProRegular(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSansPro-Regular.ttf#Source Sans Pro Regular"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSansProBold(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSansPro-Bold.ttf#Source Sans Pro Bold"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSansProLight(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSansPro-Light.ttf#Source Sans Pro Light"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSourceSerifPro(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSerifPro-Regular.ttf#Source Serif Pro"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSerifProLight(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSerifPro-Light.ttf#Source Serif Pro Light"))
            {
                return true;
            }

            return false;
        }

        private bool IsSourceSerifProBold(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Equals("SourceSerifPro-Bold.ttf#Source Serif Pro Bold"))
            {
                return true;
            }

            return false;
        }
    } 
    #endregion

    #region EditorCustomRenderer
    /// <summary>
    /// Editor renderer whose key, focus and editor-action handling is shared with other text
    /// renderers through the ITextRenderer contract and the RendererExtensions helpers. The
    /// VelroDexXamarinBCS application gets its own native input setup.
    /// </summary>
    public class EditorCustomRenderer : EditorRenderer, ITextRenderer
    {
        public EditorCustomRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Looked up from Forms.Context on every access rather than cached.
        /// </summary>
        public InputMethodManager InputMethodManager => (InputMethodManager)Xamarin.Forms.Forms.Context.GetSystemService(Context.InputMethodService);
        public bool SoftKeyboardHasBeenForced { get; set; }
        public bool IsOnFocusEffectRunning { get; set; }
        public bool IsInstantSoftKeyboard => false;

        /// <summary>
        /// The extension sees the key first; only when it returns false does the base EditText
        /// handling run.
        /// </summary>
        public override bool DispatchKeyEventPreIme(KeyEvent e)
        {
            return RendererExtensions.DispatchKeyEventPreIme(this, e) || base.DispatchKeyEventPreIme(e);
            
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            RendererExtensions.OnElementChanged<EditorCustomRenderer, Editor, Xamarin.Forms.Platform.Android.FormsEditText>(this, e);
            // For every application except VelroDexXamarinBCS, the text and multi-line flags are
            // OR-ed onto the existing input type, so flags already set are kept.
            if (Control != null && VelroDexApplication.Application != Objects.Enumerations.MobileApplication.VelroDexXamarinBCS)
            {
                Control.InputType |= InputTypes.ClassText | InputTypes.TextFlagMultiLine;
            }
        }

        protected override Xamarin.Forms.Platform.Android.FormsEditText CreateNativeControl()
        {
            VelroDexApplication currentApplication = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            var editText = base.CreateNativeControl();
            // The soft keyboard opens on focus only when the application is not VelroDexXamarinBCS
            // and no physical keyboard is reported.
            editText.ShowSoftInputOnFocus = VelroDexApplication.Application != Objects.Enumerations.MobileApplication.VelroDexXamarinBCS && !currentApplication.PhysicalKeyboard;
            if (VelroDexApplication.Application == Objects.Enumerations.MobileApplication.VelroDexXamarinBCS)
            {
                // This assignment replaces the input type outright. The max and min line settings
                // that follow let the field grow and shrink with its content.
                editText.InputType = InputTypes.TextFlagNoSuggestions |
                               InputTypes.ClassText |
                               InputTypes.TextFlagMultiLine |
                               InputTypes.ClassNumber |
                               InputTypes.ClassDatetime;
                editText.SetMaxLines(int.MaxValue);
                editText.SetMinLines(0);
            }

            return editText;
        }

        /// <summary>
        /// With a physical keyboard, or with soft input turned off, focus goes straight to the
        /// native view; otherwise Element.Focus routes the request through Forms. Either way, the
        /// shared extension then runs its focus handling.
        /// </summary>
        void ITextRenderer.OnElementFocused(object sender, FocusEventArgs e)
        {
            VelroDexApplication currentApplication = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            if (currentApplication.PhysicalKeyboard || !VelroDexApplication.DisplaySoftInput)
            {
                Control.RequestFocus();
            }
            else
            {
                Element.Focus();
            }
            RendererExtensions.OnElementFocused<EditorCustomRenderer, Editor, Xamarin.Forms.Platform.Android.FormsEditText>(this, sender, e);
        }

        void ITextRenderer.OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            RendererExtensions.OnEditorAction<EditorCustomRenderer, Editor, Xamarin.Forms.Platform.Android.FormsEditText>(this, sender, e);
        }

        #region ITextRenderer interface
        void ITextRenderer.SendCompleted()
        {
            (Element as IEditorController)?.SendCompleted();
        }

        /// <summary>
        /// Exposes the element's text colour to the shared helpers. With no element, a default
        /// Color is returned and writes are dropped; a write happens only when the value differs.
        /// </summary>
        Xamarin.Forms.Color ITextRenderer.TextColorElement
        {
            get
            {
                if (Element == null)
                {
                    return new Xamarin.Forms.Color();
                }
                else
                {
                    return this.Element.TextColor;
                }
            }

            set
            {
                if (Element != null && Element.TextColor != value)
                {
                    Element.TextColor = value;
                }
            }
        }
        #endregion
    } 
    #endregion

    #region VelroDexLabelCustomRenderer
    /// <summary>
    /// Renderer for VelroDexLabel that first applies the base font rule, then limits the line
    /// count.
    /// </summary>
    public class VelroDexLabelCustomRenderer : VelroDexSourceSansProRegularLabelCustomRenderer
    {
        public VelroDexLabelCustomRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            var velroDexLabel = (VelroDexLabel)Element;
            // MaxLines of 0 or below keeps the native defaults; a value of 2, for example, gives
            // at most two lines, with an ellipsis at the end of the last.
            if (velroDexLabel.MaxLines > 0)
            {
                Control.SetSingleLine(false);
                Control.SetMaxLines(velroDexLabel.MaxLines);
                Control.Ellipsize = TextUtils.TruncateAt.End;
            }
        }
    } 
    #endregion

    #region DatePickerCustomRenderer
    /// <summary>
    /// Styles the native date field from application resources and opens a custom dialog on tap. It
    /// implements IVelroDexPickerRenderer so that VelroDexPickerCustomRenderer can open the same
    /// dialog.
    /// </summary>
    public class DatePickerCustomRenderer : DatePickerRenderer, IVelroDexPickerRenderer
    {
        public DatePickerCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);
            var editText = Control;
            // Both resource keys must exist in Application.Current.Resources. The text colour must
            // also be a string Color.ParseColor accepts, such as #RRGGBB.
            var backgroundColor = Xamarin.Forms.Application.Current.Resources["PickerBackGroundColor"].ToString();
            var textColor = Xamarin.Forms.Application.Current.Resources["PickerTextColor"].ToString();

            editText.SetTextColor(Color.ParseColor(textColor));
            Control?.SetBackgroundColor(Color.Transparent);

            VelroDexApplication currentApplication = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            // On small screens, the text size is set to the Small named size for this element.
            if (currentApplication.HasSmallScreen)
            {
                double size = Device.GetNamedSize(NamedSize.Small, Element);
                editText.TextSize = ((float)size);
            }

            // Unsubscribing before subscribing keeps a single Click handler on the native control
            // across element changes.
            if (e.OldElement != null)
            {
                Control.Click -= OnControlClicked;
            }

            if (e.NewElement != null)
            {
                Control.Click += OnControlClicked;
            }
        }

        private void OnControlClicked(object sender, EventArgs e)
        {
            OpenPickerDialog();
        }

        /// <summary>
        /// The working page's IsBusy flag guards against re-entry: a tap while a dialog is open
        /// returns early. The flag is cleared only when the dialog is dismissed. WorkingPage must
        /// be a VelroDexContentPage, or the cast throws.
        /// </summary>
        public void OpenPickerDialog()
        {
            VelroDexApplication currentApplication = Xamarin.Forms.Application.Current.ToVelroDexApplication<VelroDexApplication>();
            var currentPage = (Common.UI.VelroDexContentPage)currentApplication.WorkingPage;
            if (currentPage.IsBusy)
            {
                return;
            }

            currentPage.IsBusy = true;

            var datePicker = Element;
            // The empty handler means that date selection is handled inside the
            // VelroDexDatePickerDialog itself.
            EventHandler<DatePickerDialog.DateSetEventArgs> handler = delegate { };
            var dialog = new Common.Android.Controls.VelroDexDatePickerDialog(Context, handler, datePicker);
            dialog.Show();
            
            // The busy flag is released on any dismissal, whether a date was chosen or the dialog
            // was cancelled.
            dialog.DismissEvent += (s, e) =>
            {
                currentPage.IsBusy = false;
            };
        }
    }
    #endregion

    #region FocusableStackLayoutCustomRenderer
    /// <summary>
    /// Makes a StackLayout focusable and passes any focus it receives to the first Entry found
    /// beneath it.
    /// </summary>
    sealed internal class FocusableStackLayoutCustomRenderer : VisualElementRenderer<Xamarin.Forms.StackLayout>
    {
        public FocusableStackLayoutCustomRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.StackLayout> e)
        {
            Focusable = true;
            // Focusable in touch mode lets a tap, not only key navigation, give the layout focus.
            FocusableInTouchMode = true;
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                this.FocusChange -= OnFocusChanged;
            }

            if (e.NewElement != null)
            {
                this.FocusChange += OnFocusChanged;
            }

            Id = 777777777;
        }

        private void OnFocusChanged(object sender, FocusChangeEventArgs e)
        {
            // Only gaining focus is handled. Focus moves to the native control of the first Entry,
            // and a layout with no Entry keeps the focus itself.
            if (e.HasFocus)
            {
                var entry = this.FindElementsByType<global::Xamarin.Forms.Entry>()?.FirstOrDefault() as global::Xamarin.Forms.Entry;

                if (entry != null)
                {
                    ((EntryRenderer)global::Xamarin.Forms.Platform.Android.Platform.GetRenderer(entry)).Control.RequestFocus();
                }
            }
        }
    }
    #endregion

    #region BarcodeScanningInputCustomRenderer
    /// <summary>
    /// The Register attribute fixes the Java class name used for this renderer on the Android side.
    /// </summary>
    [Register("brironix.velrodex.common.android.customrenderers.barcodescanninginputcustomrenderer")]
    public class BarcodeScanningInputCustomRenderer : VisualElementRenderer<BarcodeScanningInput>, IKeyboardableRenderer<Keycode, KeyEvent>
    {
        public BarcodeScanningInputCustomRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<BarcodeScanningInput> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.ScanningInputCleared -= OnScanningInputCleared;
            }

            if (e.NewElement != null)
            {
                e.NewElement.ScanningInputCleared += OnScanningInputCleared;
            }
        }

        /// <summary>
        /// Clears the first BarcodeScanningEntry beneath this view: focus is dropped, the text is
        /// emptied, and focus is restored only if the field had it. Nothing happens when that
        /// entry's renderer is not a BarcodeScanningEntryCustomRenderer.
        /// </summary>
        private void OnScanningInputCleared(object sender, EventArgs e)
        {
            try
            {
                if(Xamarin.Forms.Platform.Android.Platform.GetRenderer(this.FindElementsByType<BarcodeScanningEntry>().FirstOrDefault())
                    is BarcodeScanningEntryCustomRenderer inputRenderer)
                {
                    var isFocused = inputRenderer.Control.HasFocus;
                    inputRenderer.Control.ClearFocus();
                    inputRenderer.Control.Text = string.Empty;
                    if (isFocused)
                    {
                        inputRenderer.Control.RequestFocus();
                    }
                }
            }
            catch(ObjectDisposedException)
            {
                //This shouldn't happen, but sometimes the views might be already disposed.
            }
        }

        /// <summary>
        /// Enter on key release triggers the element's Invoke and is consumed; every other key goes
        /// to the base handler.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if(keyCode == Keycode.Enter)
            {
                Element.Invoke();
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }
    }

    #endregion

    #region FocusiveLayoutCustomRenderer
    /// <summary>
    /// StackLayout renderer set up for animation. From API 23, reporting no overlapping rendering
    /// lets Android apply alpha without an offscreen buffer. From API 21, TransitionGroup makes the
    /// layout move as one unit in activity transitions.
    /// </summary>
    public class FocusiveLayoutCustomRenderer : VisualElementRenderer<Xamarin.Forms.StackLayout>
    {
        public FocusiveLayoutCustomRenderer(Context context) : base(context)
        {            
        }

        public override bool HasOverlappingRendering
        {
            get
            {
                if(global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M)
                {
                    return false;
                }
                return base.HasOverlappingRendering;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.StackLayout> e)
        {
            if(global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.Lollipop)
            {
                this.TransitionGroup = true;
            }
            base.OnElementChanged(e);
        }
    }

    #endregion

    /// <summary>
    /// Page renderer that hides each page until it appears and fades it in and out. It records the
    /// page's buttons, lists and entries, and registers focusable native views in the activity's
    /// shared VisualMapping list.
    /// </summary>
    internal class VelroDexContentPageRenderer : PageRenderer
    {
        /// <summary>
        /// Duration in milliseconds for both fades.
        /// </summary>
        private const int ANDROID_ANIMATION_PAGE_APPEARING_TIME = 200;
        private VelroDexContentPage page;
        /// <summary>
        /// The same list instance as KeyboardActivity.VisualMapping, shared by every page renderer.
        /// Entries are tagged by page, so each renderer adds and removes only its own.
        /// </summary>
        private IList<ElementMapping> visualMapping;

        public VelroDexContentPageRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            this.SetExplicitFocusable(false);
            page = (Common.UI.VelroDexContentPage)Element;
            //Ensuring a view doesn't try to receive touch events when the page is not fully loaded.
            if (e.OldElement != null)
            {
                e.OldElement.Appearing -= PageAppearing;
                e.OldElement.Disappearing -= PageDisappearing;
            }

            if (e.NewElement != null)
            {
                // Opacity 0 keeps the page invisible until PageAppearing fades it to 1.
                e.NewElement.Opacity = 0;
                e.NewElement.Appearing += PageAppearing;
                e.NewElement.Disappearing += PageDisappearing;
                // Requires Forms.Context to be a KeyboardActivity, or the cast throws.
                visualMapping = ((KeyboardActivity)Xamarin.Forms.Forms.Context).VisualMapping;
            }
        }

        /// <summary>
        /// Runs for each native child added to the page: first the focus mapping, then the page's
        /// button, list and entry info.
        /// </summary>
        public override void OnViewAdded(global::Android.Views.View child)
        {
            base.OnViewAdded(child);
            CreateVisualMapping(child);
            SetPageChildrensInfo(child);
        }

        /// <summary>
        /// Each call replaces Buttons and VelroDexLists and recomputes HasEntries from the
        /// descendants of the child just added, so the values reflect the most recent child.
        /// </summary>
        private void SetPageChildrensInfo(global::Android.Views.View child)
        {
            ((IInteractivePage)page).Buttons = child.FindElementsByType<Button>().Cast<Button>().ToList();
            ((IInteractivePage)page).VelroDexLists = child.FindElementsByType<VelroDexList>().Cast<Xamarin.Forms.IListViewController>().ToList();
            page.HasEntries = child.FindElementsByType<Entry>().Count() > 0;
        }

        /// <summary>
        /// Skipped once any mapping for this page exists. Otherwise, each element's renderer view
        /// is made not explicitly focusable. A mapping is added for each element whose Control is a
        /// native view with focusable content.
        /// </summary>
        private void CreateVisualMapping(global::Android.Views.View child)
        {
            //We need to do this only once, on view load.
            if (!visualMapping.Any(w => w.Page?.Equals(Element) ?? false))
            {
                var elements = child.FindAllElements();
                foreach (var element in elements)
                {
                    var fRenderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(element);

                    //Preventing from navigating to any component when page is not loaded.
                    if (fRenderer != null)
                    {
                        fRenderer.View.SetExplicitFocusable(false);
                    }

                    // Control is read by reflection because renderers expose it under different
                    // concrete types. Renderers without a Control property, or whose control is
                    // not a View, are skipped.
                    var view = fRenderer?.GetType()?.GetProperty("Control")?.GetValue(fRenderer, null) as global::Android.Views.View;

                    if (view != null && view.HasFocusable)
                    {
                        visualMapping.Add(new ElementMapping()
                        {
                            NativeView = view.FindNativeView(),
                            View = element,
                            Renderer = fRenderer,
                            Page = (ContentPage)Element,
                            VelroDexControl = view.FindVelroDexControl(),
                            NativeVelroDexControl = view.FindNativeVelroDexControl()
                        });
                    }
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            // The entries for this page are removed from the shared visualMapping list when the
            // renderer is disposed; a tab switch only detaches and re-adds the page's view, and
            // the entries are built only when its views are added.
            if (disposing && visualMapping != null && page != null)
            {
                // ToList takes a snapshot of the matches, so removing items inside the loop does
                // not break the enumeration.
                foreach (var mapping in visualMapping.Where(w => w.Page?.Equals(page) ?? false).ToList())
                {
                    visualMapping.Remove(mapping);
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fades the page to half opacity over 200 ms when it disappears. Because the handler is
        /// async void, the caller does not wait for the animation.
        /// </summary>
        private async void PageDisappearing(object sender, EventArgs e)
        {
            await ((ContentPage)sender).FadeTo(0.5, ANDROID_ANIMATION_PAGE_APPEARING_TIME, Easing.Linear);
        }

        /// <summary>
        /// Updates the navigation title through the INavigationPage service before fading the page
        /// to full opacity over 200 ms.
        /// </summary>
        private async void PageAppearing(object sender, EventArgs e)
        {
            var page = (ContentPage)sender;
            Xamarin.Forms.DependencyService.Get<INavigationPage>().SetNavigationTitle(page.Title);
            await page.FadeTo(1, ANDROID_ANIMATION_PAGE_APPEARING_TIME, Easing.Linear);
        }
    }

    #region VelroDexPickerCustomRenderer
    /// <summary>
    /// Frame renderer registered for BasePicker. It listens for PickerDialogOpened and forwards
    /// each request to the sender's renderer.
    /// </summary>
    public class VelroDexPickerCustomRenderer : FrameRenderer
    {
        public VelroDexPickerCustomRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                ((BasePicker)e.OldElement).PickerDialogOpened -= OnVelroDexPickerDialogOpened;
            }

            if (e.NewElement != null)
            {
                ((BasePicker)e.NewElement).PickerDialogOpened += OnVelroDexPickerDialogOpened;
            }
        }

        private void OnVelroDexPickerDialogOpened(object sender, EventArgs e)
        {
            // The dialog is opened through the sender's own renderer. Renderers that do not
            // implement IVelroDexPickerRenderer are ignored.
            if (sender is Xamarin.Forms.VisualElement visualElement)
            {
                // GetRenderer returns the native renderer attached to the sender, for example
                // DatePickerCustomRenderer for a DatePicker.
                var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(visualElement);
                (renderer as IVelroDexPickerRenderer)?.OpenPickerDialog();
            }
        }
    }
    #endregion
}

/*
 * Shows a SignaturePad drawing surface for the SignatureLayout control and passes captured
 * signatures back to it. When an element is attached, the renderer reuses the pad the layout
 * already holds, or creates a new one and listens for OnImageLoaded, which loads saved points from
 * base64 text. On OnAccept, and when the element is detached or replaced, AcceptSignature stores
 * the pad on the layout and sends it a JPEG of the signature.
 */
using Android.Graphics;
using Android.Runtime;
using Brironix.LumberTrack.Common.Android.CustomRenderers;
using Brironix.LumberTrack.Common.Android.Util;
using Brironix.LumberTrack.Common.UI.Controls;
using SignaturePad;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Point = System.Drawing.Point;

[assembly: ExportRenderer(typeof(SignatureLayout), typeof(SignatureLayoutRenderer), new[] {typeof(VisualMarker.MaterialVisual)})]
namespace Brironix.LumberTrack.Common.Android.CustomRenderers
{
    public class SignatureLayoutRenderer : ViewRenderer<BoxView, SignaturePadView>
    {
        SignaturePadView signature;
        SignatureLayout signatureLayout;

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
        {
            base.OnElementChanged(e);

            // Runs before the new element is read, so the pad still refers to the outgoing layout;
            // AcceptSignature needs signature and signatureLayout already set.
            if (e.OldElement != null || Element == null)
            {
                AcceptSignature();
            }

            if (e.NewElement != null)
            {
                signatureLayout = (SignatureLayout)Element;
                // Removing the handler before adding it keeps a single subscription when the same
                // layout is attached again.
                signatureLayout.OnAccept -= SignatureLayout_OnAccept;
                signatureLayout.OnAccept += SignatureLayout_OnAccept;

                // A pad already stored on the layout is reused, so existing strokes survive a
                // re-render; only a newly created pad listens for OnImageLoaded.
                if (signatureLayout?.Signature == null)
                {
                    signature = new SignaturePadView(Forms.Context)
                    {

                        BackgroundColor = new global::Android.Graphics.Color(244, 202, 109),
                        SignatureLineColor = global::Android.Graphics.Color.Black,
                        StrokeColor = global::Android.Graphics.Color.Black,
                        StrokeWidth = 2f,

                    };

                    signatureLayout.OnImageLoaded += SignatureLayout_OnImageLoaded;
                }
                else
                    signature = (SignaturePadView)signatureLayout.Signature;

                

                SetNativeControl(signature);
            }
        }

        private void SignatureLayout_OnImageLoaded(object sender, string e)
        {
            // The string is base64 for a serialized PointF array; any other type comes back as
            // null through "as" and is ignored.
            var points = ByteArrayToObject(Convert.FromBase64String(e)) as System.Drawing.PointF[];
            if (points != null && signature != null)
                signature.LoadPoints(points);
        }

        public static object ByteArrayToObject(byte[] arrBytes)
        {
            BinaryFormatter binForm = new BinaryFormatter();
            // CustomSerializationBinder is consulted to resolve types while deserializing.
            binForm.Binder = new CustomSerializationBinder();
            using (MemoryStream memStream2 = new MemoryStream())
            {
                memStream2.Write(arrBytes, 0, arrBytes.Length);
                // The stream is rewound after writing so Deserialize reads from the first byte.
                memStream2.Position = 0;
                try
                {
                    return binForm.Deserialize(memStream2);
                }
                catch (SerializationException)
                {
                    // Only SerializationException maps to null; other exceptions from Deserialize
                    // reach the caller.
                    return null;
                }
            }
        }

        private void AcceptSignature()
        {
            // A blank pad sends nothing, so the layout keeps its earlier state; inside this branch
            // SetBlank always receives false.
            if (!signature.IsBlank)
            {
                signatureLayout.SetBlank(signature.IsBlank);
                signatureLayout.Signature = signature;

                var bitmap = signature.GetImage(global::Android.Graphics.Color.Black, global::Android.Graphics.Color.White, true, true);
                // Sets the bitmap's density to 1200 dpi.
                bitmap.Density = 1200;

                byte[] byteArray = new byte[0];
                using (MemoryStream stream = new MemoryStream())
                {
                    // JPEG quality 25 on the 0–100 scale.
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 25, stream);
                    byteArray = stream.ToArray();
                }

                signatureLayout.SetImage(byteArray);
            }
        }

        private void SignatureLayout_OnAccept(object sender, EventArgs e)
        {
            AcceptSignature();
        }
    }
}

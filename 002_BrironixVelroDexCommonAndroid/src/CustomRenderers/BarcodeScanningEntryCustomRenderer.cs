/*
 * Registers a renderer for BarcodeScanningEntry that ties the native edit box to its nearest
 * BarcodeScanningInput ancestor, and to a BarcodeHistoryScanningInput ancestor when there is one.
 * The scanner's started, cancelled and scanned events toggle isScanning, and while that flag is
 * set DispatchKeyEventPreIme swallows Back. A history key listener drives the history menu. Its
 * Enter callback runs DispatchPostScanProcessHDW, which goes through the process-wide
 * ScanControllerHDW. That controller disables the entry and forces Completed, then re-enables the
 * entry once the scanning input reports that its process has finished.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(Brironix.VelroDex.Common.UI.BarcodeScanningEntry), typeof(Brironix.VelroDex.Common.Android.CustomRenderers.BarcodeScanningEntryCustomRenderer))]

namespace Brironix.VelroDex.Common.Android.CustomRenderers
{
	using System;

	using global::Android.App;
	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Views;
	using global::Android.Views.InputMethods;
	using global::Android.Widget;

	using Brironix.VelroDex.Common.Android.DependencyServiceImpl;
	using Brironix.VelroDex.Common.Android.Listeners;
	using Brironix.VelroDex.Common.Interfaces;
	using Brironix.VelroDex.Common.UI;
	using Brironix.VelroDex.Common.UI.Behaviors;

	using Xamarin.Essentials;
	using Xamarin.Forms;
	using Xamarin.Forms.Internals;
	using Xamarin.Forms.Platform.Android;

	using GenericFunctions = Brironix.VelroDex.Common.UI.GenericFunctions;

	[Register("brironix.velrodex.common.android.customrenderers.barcodescanningentrycustomrenderer")]
	public class BarcodeScanningEntryCustomRenderer : EntryCustomRenderer
	{
		/// <summary>
		/// Set by scan start and by the post-scan process, and cleared by scan, cancel or
		/// completion; only DispatchKeyEventPreIme reads it.
		/// </summary>
		private bool isScanning = false;
		private BarcodeHistoryScanningInput barcodeHistoryScanningInput;
		private BarcodeScanningInput barcodeScan;
		private BarcodeScanningEntry barcodeEntry;
		/// <summary>
		/// Lazily created singleton shared by every renderer instance, so its CanExecute value is
		/// common to all barcode entries in the process.
		/// </summary>
		private sealed class ScanControllerHDW
		{
			public bool CanExecute { get; private set; } = true;
			private ScanControllerHDW() { }

			private static object syncRoot = new object();
			private static volatile ScanControllerHDW instance;

			public static ScanControllerHDW Instance
			{
				get
				{
					// Double-checked locking: the outer test skips the lock once the instance
					// exists, and the inner test stops two threads that both saw null from each
					// creating one. The volatile field keeps the published reference visible
					// across threads.
					if (instance == null)
					{
						lock (syncRoot)
						{
							if (instance == null)
							{
								instance = new ScanControllerHDW();
							}
						}
					}

					return instance;
				}
			}

			/// <summary>
			/// Runs the delegate synchronously, then registers a completion with the scanning
			/// input; when that completion fires, the callback runs first and CanExecute is reset
			/// to true afterwards.
			/// </summary>
			public void Execute(BarcodeScanningInput scanningInput, Action @delegate, Action callback)
			{
				@delegate.Invoke();
				scanningInput.WaitForHDWScanProcessCompletion(() =>
				{
					callback?.Invoke();
					this.CanExecute = true;
				});
			}
		}

		private ScanControllerHDW scanControllerHDW;

		public BarcodeScanningEntryCustomRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);

			// Unsubscribes through the stored barcodeScan of the previous element before the field
			// is overwritten below, so the old scanner stops calling into this renderer.
			if (e.OldElement != null && this.barcodeScan != null)
			{
				this.barcodeScan.ScanningStarted -= OnScanningStarted;
				this.barcodeScan.ScanningCancelled -= OnScannningCanceled;
				this.barcodeScan.BarcodeScanned -= OnScanned;
			}

			if (e.NewElement != null)
			{
				this.scanControllerHDW = ScanControllerHDW.Instance;
				this.barcodeEntry = (BarcodeScanningEntry)this.Element;
				// The result is dereferenced below without a null check, so the entry must be
				// placed inside a BarcodeScanningInput.
				this.barcodeScan = GenericFunctions.FindAncestor(this.barcodeEntry, typeof(BarcodeScanningInput)) as BarcodeScanningInput;
				this.barcodeHistoryScanningInput = GenericFunctions.FindAncestor(this.barcodeEntry, typeof(BarcodeHistoryScanningInput)) as BarcodeHistoryScanningInput;
				if (this.barcodeHistoryScanningInput != null)
				{
					InitializeBarcodeHistory();
				}

				this.barcodeScan.ScanningStarted += OnScanningStarted;
				this.barcodeScan.ScanningCancelled += OnScannningCanceled;
				this.barcodeScan.BarcodeScanned += OnScanned;

				// A Numeric keyboard set on the element is replaced by the default keyboard plus
				// number-class raw input, and a BarcodeScanningBehavior goes on the scanning
				// input; any other keyboard gets a length validator on the entry, limited by the
				// scanner's MaxLength.
				this.barcodeEntry.IsKeyboardNumericByBehavior = this.Element.Keyboard == Keyboard.Numeric;

				if (this.barcodeEntry.IsKeyboardNumericByBehavior)
				{
					this.Element.Keyboard = Keyboard.Default;
					this.Control.SetRawInputType(global::Android.Text.InputTypes.ClassNumber);
					this.barcodeScan.Behaviors.Add(new BarcodeScanningBehavior());
				}
				else
				{
					this.barcodeEntry.Behaviors.Add(new StringLengthValidatorBehavior { MaxLength = this.barcodeScan.MaxLength });
				}
			}
		}

		/// <summary>
		/// Each delegate of the key listener returns true to consume the key, or false to let the
		/// edit box process it normally.
		/// </summary>
		private void InitializeBarcodeHistory()
		{
			this.Control.SetOnKeyListener(new BarcodeScanningHistoryKeyListener(
				pressEnterDelegate: () =>
				{
					if (this.barcodeHistoryScanningInput.IsHistoryShowed)
					{
						this.barcodeHistoryScanningInput.CloseHistoryMenu();
					}

					// Enter closes an open menu first, then starts the post-scan process with a
					// synthetic Enter key-up, which makes the process force Completed on the
					// entry.
					this.DispatchPostScanProcessHDW(new KeyEvent(KeyEventActions.Up, Keycode.Enter));
					return false;
				},
				dismissDelegate: () =>
				{
					if (this.barcodeHistoryScanningInput.IsHistoryShowed)
					{
						this.barcodeHistoryScanningInput.DismissHistoryMenu();
						return true;
					}

					return false;
				},
				downDelegate: (action) =>
				{
					// Arrow keys act only while the menu is shown: the step happens on key-up, but
					// both down and up are consumed so the edit box never sees them.
					if (this.barcodeHistoryScanningInput.IsHistoryShowed)
					{
						if (action == KeyEventActions.Up)
						{
							this.barcodeHistoryScanningInput.GoNextHistory();
						}

						return true;
					}
					return false;
				},
				upDelegate: (action) =>
				{
					if (this.barcodeHistoryScanningInput.IsHistoryShowed)
					{
						if (action == KeyEventActions.Up)
						{
							this.barcodeHistoryScanningInput.GoPreviousHistory();
						}

						return true;
					}

					return false;
				},
				alphanumericDelegate: () =>
				{
					// Saves the typed text before filtering; an open menu closes when the filter
					// leaves nothing to show, and a closed menu opens when it does.
					this.barcodeHistoryScanningInput.SaveTextBeforeShowHistoryMenu();
					if (this.barcodeHistoryScanningInput.IsHistoryShowed)
					{
						bool canShow = this.barcodeHistoryScanningInput.FilterHistory();
						if (canShow == false)
						{
							this.barcodeHistoryScanningInput.CloseHistoryMenu();
						}
					}
					else
					{
						bool canShow = this.barcodeHistoryScanningInput.FilterHistory();
						if (canShow)
						{
							this.barcodeHistoryScanningInput.ShowHistoryMenu();
						}
					}

					return false;
				}));
		}

		/// <summary>
		/// Every intercepted touch raises the entry's click, and the base result is returned
		/// unchanged so touch routing stays as the base decides.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			bool rv = base.OnInterceptTouchEvent(ev);

			this.barcodeEntry.InvokeClick();

			return rv;
		}

		private void OnScanned(object sender, string e)
		{
			this.isScanning = false;
		}

		private void OnScannningCanceled(object sender, EventArgs e)
		{
			this.isScanning = false;
		}

		private void OnScanningStarted(object sender, EventArgs e)
		{
			this.isScanning = true;
		}

		public override bool DispatchKeyEventPreIme(KeyEvent e)
		{
			// While isScanning is set, Back is consumed before the input method gets it, so the
			// key has no effect during a scan.
			if (e.KeyCode == Keycode.Back)
			{
				if (this.isScanning)
				{
					return true;
				}
			}
			return base.DispatchKeyEventPreIme(e);
		}

		/// <summary>
		/// Example: an Enter key-up arrives while CanExecute is true; the control and element are
		/// disabled, HDW scan mode is switched on and Completed is forced; when the scanning input
		/// reports completion, both are re-enabled and the flags are cleared.
		/// </summary>
		public virtual void DispatchPostScanProcessHDW(KeyEvent e)
		{
			if (this.scanControllerHDW.CanExecute)
			{
				this.scanControllerHDW.Execute(
					this.barcodeScan,
					() =>
					{
						this.Control.Enabled = false;
						this.Element.IsEnabled = false;
						this.isScanning = true;
						((BarcodeScanningEntry)this.Element).SetBarcodeHDWScan(true);
						if (e.KeyCode == Keycode.Enter && e.Action == KeyEventActions.Up)
						{
							((BarcodeScanningEntry)this.Element).ForceSendCompleted();
						}
					},
					() =>
					{
						// Completion can arrive after the renderer has been torn down, so Control
						// and Element are null-checked and ObjectDisposedException is ignored;
						// isScanning is cleared either way.
						try
						{
							if (this.Control != null)
							{
								this.Control.Enabled = true;
							}

							if (this.Element != null)
							{
								this.Element.IsEnabled = true;
								((BarcodeScanningEntry)this.Element).SetBarcodeHDWScan(false);
							}
						}
						catch (ObjectDisposedException)
						{
						}

						this.isScanning = false;
					});
			}
		}
	}
}

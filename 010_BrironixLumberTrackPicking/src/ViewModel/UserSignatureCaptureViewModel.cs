using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Brironix.LumberTrack.Common.Utils;
using Brironix.LumberTrack.Picking.Model;
using Brironix.LumberTrack.Picking.Model.JSON;

namespace Brironix.LumberTrack.Picking.ViewModel
{
	[Url ("web/v1/Users/Signature")]
	public class UserSignatureCaptureViewModel : BaseViewModel
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public string Title { get; set; } = "Add Signature";

		public RootMobilePickingSetSignature RootMobilePickingSetSignature { get; set; }

		private byte[] signArray;

		/// <summary>
		/// Raises a change only when a different array reference is assigned. Changing bytes inside
		/// the same array raises nothing and leaves ImageString stale.
		/// </summary>
		public byte[] SignatureArray
		{
			get
			{
				return this.signArray;
			}

			set
			{
				if (this.signArray != value)
				{
					this.signArray = value;
					OnPropertyChanged("SignatureArray");

					// Setting null keeps the previous ImageString.
					if(this.signArray != null)
					{
						// Base64 grows the data by about a third: 300 bytes give a 400-character
						// string.
						ImageString = Convert.ToBase64String(this.signArray);
					}
				}
			}
		}

		public string ImageString { get; set; }

        public List<Image> SignatureList { get; set; }

		public bool Error { get; set; }

        public string OkMessage { get; set; }

		public string ErrorMessage { get; set; }

		/// <summary>
		/// Starts true, but the constructor sets it to false.
		/// </summary>
		public bool ShowEntry { get; set; }= true;

		private RootUserSignaturePostData userSignaturePostData;

		protected virtual void OnPropertyChanged(string property)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
		}

		public UserSignatureCaptureViewModel ()
		{
			ShowEntry = false;
		}

	}
}

/*
 * Checks tag text typed into a SearchBar against a configured length and prefix, and publishes the
 * result through the bindable IsValid property. The constructor reads the tag length and the tag
 * prefix once from the codes master service, keeping the first value of each. On every text
 * change, a mask is rebuilt from the prefix followed by '9' placeholders and compared character by
 * character with the typed text. Empty text counts as valid.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Controls;

namespace Brironix.LumberTrack.Common.UI.Behaviors
{
    public class HHIconEntryTagCharacterValidatorBehavior : Behavior<SearchBar>
    {
        #region ***** public properties *****

        /// <summary>
        /// Prefix and code keys passed to the codes master lookup; they are virtual, so a subclass
        /// can point the validator at other entries.
        /// </summary>
        protected virtual string Config => "CONFIG";
        protected virtual string TagLength => "TAGLENGTH";
        protected virtual string TagPrefix => "TAGPREFIX";

        /// <summary>
        /// Registered under the name "IsValid" with a false default and two-way binding, so a bound
        /// view model receives each result; the change callback does nothing.
        /// </summary>
        public static readonly BindableProperty IsInvalidProperty =
            BindableProperty.Create("IsValid",
         typeof(bool),
                    typeof(HHIconEntryTagCharacterValidatorBehavior),
                    default(bool),
                    BindingMode.TwoWay,
                    null, (b, n, o) => { });

        public bool IsValid
        {
            get { return (bool)GetValue(IsInvalidProperty); }
            set { SetValue(IsInvalidProperty, value); }
        }

        #endregion

        #region ***** private properties / variables / constants*****
        /// <summary>
        /// These hold the first codes master rows for tag length and tag prefix. Either may be null
        /// when the lookup returns nothing, and OnTextChanged allows for that with null-conditional
        /// access.
        /// </summary>
        private CodeValue tagLengthsCodeValue;
        private CodeValue tagPrefixCodeValue;
        private IDependencyCodesMasterActions depSvc;
        private string tagFormat; 
        #endregion
        #region ***** constructor *****

        public HHIconEntryTagCharacterValidatorBehavior()
        {
            depSvc = DependencyService.Get<IDependencyCodesMasterActions>();
            // Blocks on each Task with Result, so constructing the behavior waits for both
            // lookups. The values are read once, so this instance never sees later codes master
            // changes.
            var result = depSvc.GetFromCodesMaster(Config, TagLength).Result;

            tagLengthsCodeValue = result.FirstOrDefault();

            var tagPrefixes = depSvc.GetFromCodesMaster(Config, TagPrefix).Result;

            tagPrefixCodeValue = tagPrefixes.FirstOrDefault();
        }

        #endregion

        #region ***** events and methods *****
        protected override void OnAttachedTo(SearchBar bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged; ;
        }
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var newTxt = e.NewTextValue;
            var lenTxt = tagLengthsCodeValue?.Val;
            // A missing or unparseable length becomes -1. That turns off the length check below
            // and leaves the mask as just the prefix.
            var lenTxtInt = int.TryParse(tagLengthsCodeValue?.Val, out int len) ? len : -1;

            // Any sender other than a SearchBar is reported valid.
            if (sender is SearchBar)
            {
                if (!string.IsNullOrEmpty(newTxt))
                {
                    var msk = "";
                    var prefixLength = tagPrefixCodeValue?.Val?.Length ?? 0;
                    // Mask example: prefix "AB" with length 6 gives maxPref 4 and mask "AB9999". A
                    // zero or negative maxPref adds no placeholders.
                    var maxPref = lenTxtInt - prefixLength;

                    for (int i = 0; i < maxPref; i++)
                        msk += "9";

                    string resultPref = (tagPrefixCodeValue?.Val) + msk;
                    bool invalidPrefFlg = false;

                    char chrMsk, chrTxt;
                    for (int i = 0; i < resultPref.ToCharArray().Length; i++)
                    {
                        chrMsk = resultPref[i];
                        // Text shorter than the mask is checked only as far as it goes; the length
                        // rule below handles the rest.
                        if (i > newTxt.Length - 1)
                        {
                            break;
                        }
                        chrTxt = newTxt[i];
                        // Prefix positions must equal the mask letter, ignoring case, so "ab12"
                        // passes the prefix part of "AB9999".
                        if (i < prefixLength)
                        {
                            invalidPrefFlg = string.Compare(chrMsk.ToString(), chrTxt.ToString(), StringComparison.OrdinalIgnoreCase) != 0;
                        }
                        else if (prefixLength > 0)
                        {
                            // Past the prefix every mask character is '9', so a position fails
                            // when the typed character is not a digit. When no prefix is
                            // configured, no character rule applies.
                            invalidPrefFlg = !((IsNumber(chrMsk) == IsNumber(chrTxt)));
                        }
                        else
                        {
                            invalidPrefFlg = false;
                        }
                        // Stops at the first failing character so the flag keeps its true value;
                        // later iterations would otherwise overwrite it.
                        if (invalidPrefFlg)
                        {
                            break;
                        }
                    }

                    // When a positive length is configured, the text length must match it exactly:
                    // with length 6, "AB12" fails and "AB1234" passes both checks.
                    bool invalidLengthFlg = newTxt.Length != lenTxtInt && lenTxtInt > 0;

                    this.IsValid = !invalidLengthFlg && !invalidPrefFlg;
                }
                else
                {
                    this.IsValid = true;
                }
            }
			else
			{
				this.IsValid = true;
			}
        }

        /// <summary>
        /// Builds the same prefix-plus-'9' mask but defaults the length to 10 when it can't be
        /// parsed. It writes IsValid for each compared character and returns the value left by the
        /// last one.
        /// </summary>
        private bool CheckPrefix(TextChangedEventArgs e)
        {
            var msk = "";
            var init = this.tagPrefixCodeValue.Val.Length;

            var lenTxtInt = int.TryParse(tagLengthsCodeValue.Val, out int len) ? len : 10;

            for (int i = 0; i < lenTxtInt - init; i++)
                msk += "9";

            string result = (tagPrefixCodeValue.Val) + msk;

            var newTxt = e.NewTextValue;
            char chrMsk, chrTxt;
            for (int i = 0; i < result.ToCharArray().Length; i++)
            {
                chrMsk = result[i];
                if (i > newTxt.Length - 1)
                {
                    break;
                }
                chrTxt = newTxt[i];
                if (i < init)
                {
                    IsValid = string.Compare(chrMsk.ToString(), chrTxt.ToString(), StringComparison.OrdinalIgnoreCase) != 0;
                }
                else
                {
                    IsValid = !((IsNumber(chrMsk) == IsNumber(chrTxt)));
                }
            }

            return IsValid;
        }

        /// <summary>
        /// Parses the single character as an int, so only a digit character returns true; letters,
        /// signs and spaces return false.
        /// </summary>
        private bool IsNumber(char str)
        {
            int n;
            return int.TryParse(str.ToString(), out n);
        }
        #endregion
    }
}

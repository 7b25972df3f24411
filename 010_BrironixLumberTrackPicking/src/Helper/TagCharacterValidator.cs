/*
 * Validates tag text against a prefix and a total length stored in the codes master. The
 * constructor blocks on both lookups once and keeps only the first value of each. ValidateTag
 * builds a pattern from the prefix followed by '9' placeholders, then walks that pattern alongside
 * the tag, using IsNumber to test for digits.
 */
using Brironix.LumberTrack.Common;
using Brironix.LumberTrack.Common.UI.Interfaces;
using System.Linq;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Picking.Helper
{
    public class TagCharacterValidator
    {
        /// <summary>
        /// These lookup keys are virtual, so a subclass can read other codes master entries.
        /// </summary>
        protected virtual string Config { get { return "CONFIG"; } }
        protected virtual string TagLength { get { return "TAGLENGTH"; } }
        protected virtual string TagPrefix { get { return "TAGPREFIX"; } }

        private CodeValue tagLengthsCodeValue;
        private CodeValue tagPrefixCodeValue;
        private IDependencyCodesMasterActions depSvc;

        public TagCharacterValidator()
        {
            depSvc = DependencyService.Get<IDependencyCodesMasterActions>();
            var tagLengths = depSvc.GetFromCodesMaster(Config, TagLength, "", "").Result;
            tagLengthsCodeValue = tagLengths.FirstOrDefault();

            var tagPrefix = depSvc.GetFromCodesMaster(Config, TagPrefix, "", "").Result;
            tagPrefixCodeValue = tagPrefix.FirstOrDefault();
        }

        public bool ValidateTag(string tag)
        {
            int tagLength;
            // A missing or non-numeric length becomes -1, which skips the length test and adds no
            // placeholders.
            tagLength = int.TryParse(tagLengthsCodeValue?.Val, out tagLength) ? tagLength : -1; 
            bool isCorrectRule;
            if (!string.IsNullOrEmpty(tag))
            {
                string tagRule = "";
                var delta = tagLength - (tagPrefixCodeValue?.Val?.Length ?? 0);
                for (int i = 0; i < delta; i++)
                {
                    tagRule += "9";
                }
                var rule = tagPrefixCodeValue?.Val + tagRule;

                // Turns true at the first position that breaks the pattern, which ends the loop.
                var allRuleAreCorrect = false;
                for (int i = 0; i < rule.ToCharArray().Length; i++)
                {
                    var ruleC = rule[i];
                    // Positions past the end of the tag are not compared, so a short tag can fail
                    // only through the length test.
                    if (i > tag.Length - 1)
                    {
                        break;
                    }
                    var c = tag[i];
                    if (i < (tagPrefixCodeValue?.Val?.Length ?? 0))
                    {
                        allRuleAreCorrect = string.Compare(ruleC.ToString(), c.ToString(), System.StringComparison.CurrentCultureIgnoreCase) != 0;
                    }
                    else
                    {
                        // With no prefix configured, no character is ever checked for being a
                        // digit.
                        if (tagPrefixCodeValue?.Val?.Length > 0)
                        {
                            allRuleAreCorrect = IsNumber(ruleC) != IsNumber(c);
                        }
                        else
                        {
                            allRuleAreCorrect = false;
                        }
                    }

                    if (allRuleAreCorrect)
                        break;
                }

                // Example: prefix AB with length 6 gives the pattern AB9999; ab1234 passes, AB12X4
                // fails at index 4, and AB123 fails on length.
                isCorrectRule = !(tag.Length != tagLength && tagLength > 0) && !allRuleAreCorrect;
            }
            else
            {
                // An empty or null tag counts as valid.
                return true;
            }

            return isCorrectRule;
        }
        private bool IsNumber(char str)
        {
            int n;
            return int.TryParse(str.ToString(), out n);
        }
    }
}

/*
 * Describes one menu entry and renders its title in three ways: underlined KeyCode in HTML, an
 * HTML indent per Level, and a three-span FormattedString with the key bold italic. TargetURI
 * rejects some address kinds on assignment.
 */
using System;
using System.Collections.Generic;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Objects
{
    public class MenuItem
    {
        private Uri targetURI;

        public MenuItemType ItemType { get; set; }
        public string Title { get; set; }

        public string TitleMultiline { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
        public Type ParentType { get; set; }
        public bool Visibility { get; set; }
        public string KeyCode { get; set; }
        public int Level { get; set; }

        /// <summary>
        /// added because of a Xamarin limitation with how it can do formatting of a single label (but not any HTML)
        /// </summary>
        public string HtmlFormattedText
        {
            get
            {
                var formattedText = Title;
                if (!string.IsNullOrEmpty(KeyCode))
                {
                    // An empty or null KeyCode returns Title unchanged; otherwise Title "Save"
                    // with KeyCode "S" gives "<u>S</u>ave", and Replace wraps every occurrence,
                    // case-sensitively.
                    string keyUnderlined = string.Format("<u>{0}</u>", KeyCode);

                    // this will underline the key/keyCode part of the Title
                    formattedText = Title.Replace(KeyCode, keyUnderlined);
                }
                return formattedText;
            }
        }

        public string HtmlSubTextIndent
        {
            get
            {
                string indentSpaces = string.Empty;
                // Level 2 gives ten &nbsp; entities; a zero or negative Level gives an empty
                // string.
                for (int i = 0; i < Level; i++)
                {
                    indentSpaces = string.Format("{0}{1}", indentSpaces, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;");
                }
                return indentSpaces;
            }
        }

        public FormattedString FormattedText
        {
            get
            {
                var formattedText = new FormattedString();

                // Requires a non-null Title and KeyCode, with KeyCode present in Title, because a
                // -1 index makes the Substring calls below throw.
                int indexOfKeyCode = Title.IndexOf(KeyCode);

                string beforeKeyCode = (indexOfKeyCode == 0) ? string.Empty : Title.Substring(0, indexOfKeyCode);
                string atKeyCode = Title.Substring(indexOfKeyCode, KeyCode.Length);
                // The last part's length is Title.Length minus the first two parts; for example,
                // "Open File" with KeyCode "F" gives index 5 and the parts "Open ", "F" and "ile".
                string afterKeyCode = Title.Substring(indexOfKeyCode + KeyCode.Length, Title.Length - KeyCode.Length - beforeKeyCode.Length);

                string[] sectionesOfText = { beforeKeyCode, atKeyCode, afterKeyCode };

                for (int i = 0; i < sectionesOfText.Length; i++)
                {
                    formattedText.Spans.Add(
                            new Span
                                {
                                    Text = sectionesOfText[i],
                                    FontAttributes = (sectionesOfText[i] == KeyCode)
                                        ? FontAttributes.Bold | FontAttributes.Italic
                                        : FontAttributes.None,
                                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label))
                                });
                }

                return formattedText;
            }
        }

        public Uri TargetURI
        {
            get
            {
                return targetURI;
            }
            set
            {
                // A null value throws before anything is stored, and a relative Uri throws when
                // these properties are read.
                if (value.IsFile || value.IsLoopback || value.IsUnc)
                {
                    throw new NotSupportedException("Developer: the URI you are attempting to assign to a menu item not a valid web URI");
                }
                targetURI = value;
            }
        }
        public List<IParameter> Parameters { get; set; } = new List<IParameter>();
    }
}

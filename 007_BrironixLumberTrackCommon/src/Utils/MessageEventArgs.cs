/*
 * Carries message text and a title, plus an optional source object and prompt arguments; private
 * setters fix all values at construction.
 */
using Brironix.LumberTrack.Common.ORM;
using System;
using Xamarin.Forms.Internals;

namespace Brironix.LumberTrack.Common.Utils
{
    public class MessageEventArgs
    {
        public String Message { get; private set; }

        public string Title { get; private set; }

        public Object Source { get; private set; }

        public PromptArguments PromptArguments { get; private set; }

        /// <summary>
        /// This short form leaves Source and PromptArguments null, so handlers must check them
        /// before use.
        /// </summary>
        public MessageEventArgs(string message, string title)
        {
            this.Message = message;
            this.Title = title;
        }

        public MessageEventArgs(string message, string title, Object source, PromptArguments promptArguments)
        {
            this.Message = message;
            this.Title = title;
            this.Source = source;
            this.PromptArguments = promptArguments;
        }
    }
}

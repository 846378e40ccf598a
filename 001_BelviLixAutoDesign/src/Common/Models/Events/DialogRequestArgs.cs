using BelviLix.AutoDesign.Common.Enums;
using System;

namespace BelviLix.AutoDesign.Common.Models.Events
{
    internal class DialogRequestArgs : EventArgs

    {
        /// <summary>
        /// Indicates whether the <see cref="DialogRequestArgs"/> event was already handled
        /// by a subscriber or not. When <code>true</code>, other components may choose to
        /// ignore handling the event.
        /// </summary>
        public bool Handled { get; set; }

        public DialogIconType IconType { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public DialogButtons Buttons { get; set; }

        /// <summary>
        /// Handled and Result are settable so a subscriber can report back. Both keep their
        /// defaults when no subscriber acts.
        /// </summary>
        public DialogResult Result { get; set; }
    }
}

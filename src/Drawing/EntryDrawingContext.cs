/*
 * Bundles the background, button, text and progress contexts of one entry and paints them in
 * layers, background first so later layers cover it. Which texts appear, and whether the progress
 * bar is shown, depends on the entry's phase.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace TeachMe.Application.Drawing {
    public class EntryDrawingContext {
        public BackgroundDrawingContext BackgroundDrawingContext { get; set; }

        public Dictionary<EntryButtonType, ButtonDrawingContext> ButtonDrawingContexts { get; set; }

        public Dictionary<EntryTextType, TextDrawingContext> TextDrawingContexts { get; set; }

        public ProgressDrawingContext ProgressDrawingContext { get; set; }
        /// <summary>
        /// Size comes from the background bitmap, so it is only valid once BackgroundDrawingContext
        /// is set.
        /// </summary>
        public Size Size { get { return this.BackgroundDrawingContext.Image.Size; } }

        public void Draw(Graphics graphics, DisplayedEntryState displayedEntryState, Int32 progress, Boolean highlight) {
            this.BackgroundDrawingContext.Draw(graphics);
            foreach (var buttonContext in this.ButtonDrawingContexts) {
                // Each button's state is looked up by its type, so
                // DisplayedEntryState.ButtonsStates needs a state for every button here.
                buttonContext.Value.Draw(graphics, displayedEntryState.ButtonsStates[buttonContext.Key]);
            }
            // Zombie shows only the From text, Counting adds the progress bar, and Revelead shows
            // From, To and the optional example; any other phase throws.
            switch (displayedEntryState.EntryPhase) {
                case DisplayedEntryPhase.Zombie:
                    this.TextDrawingContexts[EntryTextType.From].Draw(graphics, highlight);
                    break;
                case DisplayedEntryPhase.Counting:
                    this.TextDrawingContexts[EntryTextType.From].Draw(graphics, highlight);
                    this.ProgressDrawingContext.Draw(graphics, progress);
                    break;
                case DisplayedEntryPhase.Revelead:
                    this.TextDrawingContexts[EntryTextType.From].Draw(graphics, highlight);
                    this.TextDrawingContexts[EntryTextType.To].Draw(graphics, highlight);
                    if (this.TextDrawingContexts.ContainsKey(EntryTextType.Example)) {
                        this.TextDrawingContexts[EntryTextType.Example].Draw(graphics, highlight);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}

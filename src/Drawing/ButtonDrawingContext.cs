/*
 * Picks one of four theme images for a button by its current state and draws it scaled into the
 * button's fixed rectangle.
 */
using System;
using System.Drawing;

namespace TeachMe.Application.Drawing {
    public class ButtonDrawingContext {
        public Rectangle Rectangle { get; set; }
        public Image Normal { get; set; }
        public Image Hover { get; set; }
        public Image Pressed { get; set; }
        public Image Down { get; set; }

        public void Draw(Graphics graphics, ButtonState state) {
            Image image = null;
            switch (state) {
                case ButtonState.Normal:
                    image = this.Normal;
                    break;
                case ButtonState.Hover:
                    image = this.Hover;
                    break;
                case ButtonState.Pressed:
                    image = this.Pressed;
                    break;
                case ButtonState.Down:
                    image = this.Down;
                    break;
                default:
                    // Any state outside the four known values throws, so a new ButtonState member
                    // needs its own case here.
                    throw new ArgumentOutOfRangeException();
            }
            // DrawImage with a destination rectangle scales the chosen image to that rectangle's
            // size.
            graphics.DrawImage(image, this.Rectangle);
        }
    }
}

/*
 * Returns a cached Font with exactly the same family, size and style, creating and caching a new
 * one only when none matches.
 */
using System.Drawing;

namespace TeachMe.Application {
    public class ObjectFactoryWrappers {        
        public static Font CreateFont(FontFamily family, float size, FontStyle style) {
            return ObjectsFactory<Font>.Find((Font x) => {
                return x.FontFamily == family && x.Size == size && x.Style == style;
            }, () => {
                return new Font(family, size, style);
            });
        }
    }
}

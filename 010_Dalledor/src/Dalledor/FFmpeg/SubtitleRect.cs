/*
 * Exposes one native AVSubtitleRect through properties that read the native struct on every
 * access, and decodes its text lazily. Text is extracted once and then cached, including a null
 * result. Text rectangles are read as a UTF-8 string. For ASS rectangles, the dialogue is taken
 * after the eighth comma of the event line, "\N" is turned into a newline, and a trailing CRLF is
 * removed. Bitmap and None rectangles have no text.
 */
using System;
using System.Text;
using FFmpeg;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents the target specifier of the linked <see cref="Subtitle"/>.
    /// </summary>
    public class SubtitleRect {
        #region Fields
        private readonly unsafe AVSubtitleRect* _pointer;

        private string _text;
        /// <summary>
        /// A separate flag lets a null result be cached too, so bitmap rectangles or lines without
        /// eight commas are not scanned again.
        /// </summary>
        private bool _textExtracted;
        #endregion

        #region Constructors
        internal unsafe SubtitleRect(AVSubtitleRect* pointer) {
            _pointer = pointer;
        }
        #endregion

        #region Properties internal API
        internal unsafe AVSubtitleRect* Pointer => _pointer;
        #endregion

        #region Properties impl.
        public unsafe int X => _pointer->x;

        public unsafe int Y => _pointer->y;

        public unsafe int Width => _pointer->w;

        public unsafe int Height => _pointer->h;

        public unsafe SubtitleType Type => (SubtitleType)_pointer->type;

        public unsafe SubtitleFlags Flags => (SubtitleFlags)_pointer->flags;


        public string Text {
            get {
                if (!_textExtracted) {
                    _text = ExtractText();
                    _textExtracted = true;
                }

                return _text;
            }
        }
        #endregion

        #region Methods impl.
        private unsafe string ExtractText() {
            string text = null;

            // Type comes from the native type field; unknown values fall to default and give null.
            switch (Type) {
                case SubtitleType.None:
                case SubtitleType.Bitmap:
                    break;
                case SubtitleType.Text:
                    text = Utility.AsManagedString(Encoding.UTF8, _pointer->text);
                    break;
                case SubtitleType.Ass:
                    sbyte* ptr = _pointer->ass;
                    // Counts commas to skip the first eight event fields. For example,
                    // "0,0,Default,,0,0,0,,Hello, world" ends with ptr on 'H', and the comma
                    // inside the dialogue is kept. Hitting the terminator first returns null.
                    int end_of_dialogue = 0;

                    while (true) {
                        sbyte current = *ptr;

                        if (current == ',' && ++end_of_dialogue == 8) {
                            ptr++;
                            break;
                        } else if (current == 0x00) {
                            return null;
                        }

                        ptr++;
                    }

                    text = Utility.AsManagedString(Encoding.UTF8, ptr);
                    // "\N" is the ASS hard line break.
                    text = text.Replace("\\N", "\n");
                    if (text.EndsWith("\r\n")) {
                        text = text.Substring(0, text.Length - 2);
                    }
                    break;
                default:
                    break;
            }
            return text;
        }

        public override string ToString() {
            return Text ?? string.Empty;
        }
        #endregion
    }
}

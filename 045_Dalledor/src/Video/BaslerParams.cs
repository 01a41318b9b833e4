/*
 * Holds one camera stream buffer description and converts it between the camera's text form and an
 * object. It also builds the relative MJPEG request path for that buffer. Parse reads the lines
 * the setup control receives from the camera's stream list, and ToString writes the same shape
 * back.
 */
using System;

namespace Dalledor.Video
{
    public sealed class BaslerParams
    {
        /// <summary>
        /// Режим сериализации - большой или маленький.
        /// </summary>
        public BaslerMode Mode { get; set; }

        /// <summary>
        /// Размер.
        /// </summary>
        public Resolution Resolution { get; set; }

        /// <summary>
        /// Имя потока.
        /// </summary>
        public string StreamName { get; set; }

        /// <summary>
        /// Индекс потока.
        /// </summary>
        public int StreamIndex { get; set; }

        /// <summary>
        /// Индекс буфера.
        /// </summary>
        public int BufferIndex { get; set; }

        /// <summary>
        /// mime параметр.
        /// </summary>
        public string Mime { get; set; }

        public BaslerParams()
        {
            // Size used when an instance is built directly; BaslerSource replaces it with 320x240.
            Resolution = new Resolution(388, 244);
        }

        /// <summary>
        /// Преобразование строки в параметры формата:
        /// buffer_0=(0,"stream 0",image/jpeg,big,388x244).
        /// </summary>
        public static BaslerParams Parse(string src)
        {
            BaslerParams res = new BaslerParams();

            // For buffer_0=(0,"stream 0",image/jpeg,big,388x244), pieces[0] is "buffer_0" and
            // pieces[1] is the bracketed part, whose first and last characters are then dropped.
            string[] pieces = src.Split('=');

            string buffeIndex = pieces[0];
            string desc = pieces[1].Substring(1, pieces[1].Length - 2);

            // Skips the seven characters of "buffer_", so "buffer_0" gives 0.
            res.BufferIndex = int.Parse(buffeIndex.Substring(7));

            // Fields are taken by position, so the description must hold stream index, quoted
            // name, mime, mode and resolution in that order.
            string[] descPieces = desc.Split(',');

            res.StreamIndex = int.Parse(descPieces[0]);
            res.StreamName = descPieces[1].Substring(1, descPieces[1].Length - 2);  //отбрасываем кавычки
            res.Mime = descPieces[2];

            // Matching ignores case, so "big" is accepted; when nothing matches, no exception is
            // raised and Mode gets the default value of BaslerMode.
            Enum.TryParse<BaslerMode>(descPieces[3], true, out BaslerMode mode);
            res.Mode = mode;

            res.Resolution = Resolution.Parse(descPieces[4]);

            return res;
        }

        public static bool TryParse(string src, out BaslerParams destination)
        {
            try
            {
                destination = Parse(src);
                return true;
            }
            catch (Exception)
            {
                // Any exception from Parse, such as a missing piece or a non-numeric index, ends
                // here with a null result.
                destination = null;
                return false;
            }
        }

        /// <summary>
        /// Mode is written as its enum member name, which Parse reads back without regard to case.
        /// </summary>
        public override string ToString() => $"buffer_{BufferIndex}=({StreamIndex},\"{StreamName}\",{Mime},{Mode},{Resolution})";

        /// <summary>
        /// Получить строковую строчку для соединения.
        /// http://203.0.113.10/cgi-bin/mjpeg?buffer=0&mode=big
        /// </summary>
        public string ConnectionString()
            => $"cgi-bin/mjpeg?buffer={BufferIndex}&mode={Mode}";
    }
}

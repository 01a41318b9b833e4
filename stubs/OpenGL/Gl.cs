// Stand-in for the OpenGL binding the Dalledor parts were built against (an OpenGL.Net-style `Gl`
// static class kept in namespace Dalledor.OpenGL; OpenGL.Net itself is not served here).
// Only the members the parts call. Every GL call is bound by name to the machine's libGL
// (Debian's libgl1 / Mesa) and does the real work; it needs a current GL context on the calling
// thread, as the real binding does. Enum values are the ones of the OpenGL specification; where the
// parts spell one value two ways (Texture2d / Texture2D, Modelview / ModelView) both names are kept.
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Dalledor.OpenGL
{
    /// <summary>
    /// Each enum in this stub holds only the values listed, while the OpenGL.Net enums of the same
    /// names carry many more. A value cast from any other GL constant still reaches libGL
    /// unchanged, because every wrapper passes it on as an int.
    /// </summary>
    public enum EnableCap
    {
        LineSmooth = 0x0B20,
        PolygonSmooth = 0x0B41,
        AlphaTest = 0x0BC0,
        Blend = 0x0BE2,
        ScissorTest = 0x0C11,
        Texture2d = 0x0DE1,
    }

    public enum BlendingFactor
    {
        Zero = 0,
        One = 1,
        SrcAlpha = 0x0302,
        OneMinusSrcAlpha = 0x0303,
    }

    public enum TextureTarget
    {
        Texture2d = 0x0DE1,
        Texture2D = Texture2d,
    }

    public enum PrimitiveType
    {
        Lines = 0x0001,
        LineLoop = 0x0002,
        Triangles = 0x0004,
        TriangleStrip = 0x0005,
        TriangleFan = 0x0006,
        Quads = 0x0007,
    }

    public enum MatrixMode
    {
        Modelview = 0x1700,
        ModelView = Modelview,
        Projection = 0x1701,
    }

    public enum PixelFormat
    {
        Red = 0x1903,
        Alpha = 0x1906,
        Rgba = 0x1908,
        Bgr = 0x80E0,
        Bgra = 0x80E1,
        RG = 0x8227,
    }

    public enum PixelType
    {
        UnsignedByte = 0x1401,
        UnsignedShort = 0x1403,
    }

    public enum InternalFormat
    {
        Alpha8 = 0x803C,
        Rgb8 = 0x8051,
        Rgba8 = 0x8058,
        R8 = 0x8229,
        R16 = 0x822A,
        RG8 = 0x822B,
    }

    public enum PixelStoreParameter
    {
        UnpackRowLength = 0x0CF2,
        UnpackAlignment = 0x0CF5,
    }

    public enum TextureParameterName
    {
        TextureMagFilter = 0x2800,
        TextureMinFilter = 0x2801,
        TextureWrapS = 0x2802,
        TextureWrapT = 0x2803,
    }

    public enum TextureMinFilter
    {
        Nearest = 0x2600,
        Linear = 0x2601,
    }

    public enum TextureMagFilter
    {
        Nearest = 0x2600,
        Linear = 0x2601,
    }

    public enum TextureUnit
    {
        Texture0 = 0x84C0,
        Texture1 = 0x84C1,
        Texture2 = 0x84C2,
    }

    public enum ShaderType
    {
        FragmentShader = 0x8B30,
        VertexShader = 0x8B31,
    }

    public enum HintTarget
    {
        LineSmoothHint = 0x0C52,
        PolygonSmoothHint = 0x0C53,
    }

    public enum HintMode
    {
        Nicest = 0x1102,
    }

    public enum StringName
    {
        Vendor = 0x1F00,
        Renderer = 0x1F01,
        Version = 0x1F02,
        ShadingLanguageVersion = 0x8B8C,
    }

    /// <summary>
    /// The OpenGL calls, bound to libGL by name.
    /// </summary>
    public static partial class Gl
    {
        /// <summary>
        /// Only this library name is bound, so on a system without libGL.so.1, such as Windows, the
        /// first call throws DllNotFoundException. OpenGL.Net itself loads the platform's own GL
        /// library instead.
        /// </summary>
        const string Lib = "libGL.so.1";

        public const int NEAREST = 0x2600;
        public const int LINEAR = 0x2601;
        public const int CLAMP_TO_EDGE = 0x812F;

        const int COMPILE_STATUS = 0x8B81;
        const int LINK_STATUS = 0x8B82;
        const int INFO_LOG_LENGTH = 0x8B84;
        const int NO_ERROR = 0;

        // What a driver supports, as DeviceContextDescription (040) holds it; no part reads any of
        // their members, so they have none.
        public sealed class Extensions { }
        public sealed class Limits { }
        public sealed class Methods { }

        public static readonly KhronosVersion Version_200 = new KhronosVersion(2, 0, KhronosVersion.ApiGl);

        public static void Enable(EnableCap cap) => Native.glEnable((int)cap);
        public static void Disable(EnableCap cap) => Native.glDisable((int)cap);
        public static void BlendFunc(BlendingFactor sfactor, BlendingFactor dfactor) => Native.glBlendFunc((int)sfactor, (int)dfactor);
        public static void Hint(HintTarget target, HintMode mode) => Native.glHint((int)target, (int)mode);
        public static void LineWidth(float width) => Native.glLineWidth(width);
        public static void Finish() => Native.glFinish();
        public static void Viewport(int x, int y, int width, int height) => Native.glViewport(x, y, width, height);
        public static void Scissor(int x, int y, int width, int height) => Native.glScissor(x, y, width, height);

        public static void MatrixMode(MatrixMode mode) => Native.glMatrixMode((int)mode);
        public static void LoadIdentity() => Native.glLoadIdentity();
        public static void LoadMatrix(float[] m) => Native.glLoadMatrixf(m);
        public static void Translate(float x, float y, float z) => Native.glTranslatef(x, y, z);

        public static void Begin(PrimitiveType mode) => Native.glBegin((int)mode);
        public static void End() => Native.glEnd();
        public static void Vertex2(int x, int y) => Native.glVertex2i(x, y);
        public static void Vertex2(float x, float y) => Native.glVertex2f(x, y);
        public static void TexCoord2(float s, float t) => Native.glTexCoord2f(s, t);
        public static void Color3(byte red, byte green, byte blue) => Native.glColor3ub(red, green, blue);
        public static void Color4(byte red, byte green, byte blue, byte alpha) => Native.glColor4ub(red, green, blue, alpha);

        public static uint GenTexture()
        {
            var names = new uint[1];
            Native.glGenTextures(1, names);
            return names[0];
        }

        public static void DeleteTexture(uint texture) => Native.glDeleteTextures(1, new[] { texture });
        public static void BindTexture(TextureTarget target, uint texture) => Native.glBindTexture((int)target, texture);
        public static void ActiveTexture(TextureUnit texture) => Native.glActiveTexture((int)texture);
        public static void TexParameter(TextureTarget target, TextureParameterName pname, int param) => Native.glTexParameteri((int)target, (int)pname, param);
        public static void PixelStore(PixelStoreParameter pname, int param) => Native.glPixelStorei((int)pname, param);

        public static void TexImage2D(TextureTarget target, int level, InternalFormat internalFormat, int width, int height, int border, PixelFormat format, PixelType type, IntPtr pixels)
            => Native.glTexImage2D((int)target, level, (int)internalFormat, width, height, border, (int)format, (int)type, pixels);

        public static void TexSubImage2D(TextureTarget target, int level, int xoffset, int yoffset, int width, int height, PixelFormat format, PixelType type, IntPtr pixels)
            => Native.glTexSubImage2D((int)target, level, xoffset, yoffset, width, height, (int)format, (int)type, pixels);

        public static uint GenVertexArray()
        {
            var names = new uint[1];
            Native.glGenVertexArrays(1, names);
            return names[0];
        }

        public static void DeleteVertexArray(uint array) => Native.glDeleteVertexArrays(1, new[] { array });
        public static void BindVertexArray(uint array) => Native.glBindVertexArray(array);
        public static void DrawArrays(PrimitiveType mode, int first, int count) => Native.glDrawArrays((int)mode, first, count);

        public static void UseProgram(uint program) => Native.glUseProgram(program);
        public static int GetUniformLocation(uint program, string name) => Native.glGetUniformLocation(program, name);
        public static void Uniform1(int location, int value) => Native.glUniform1i(location, value);
        public static void Uniform4(int location, float x, float y, float z, float w) => Native.glUniform4f(location, x, y, z, w);
        public static void UniformMatrix4(int location, int count, bool transpose, float[] value) => Native.glUniformMatrix4fv(location, count, transpose, value);

        /// <summary>
        /// Creates and compiles a shader; throws <see cref="KhronosException"/> with the compiler's
        /// log when it does not compile.
        /// </summary>
        internal static uint CompileShader(ShaderType type, string[] source)
        {
            var shader = Native.glCreateShader((int)type);
            if (shader == 0)
            {
                throw new KhronosException(Native.glGetError(), "glCreateShader() failed.");
            }

            Native.glShaderSource(shader, source.Length, source, null);
            Native.glCompileShader(shader);
            Native.glGetShaderiv(shader, COMPILE_STATUS, out var status);
            if (status == 0)
            {
                Native.glGetShaderiv(shader, INFO_LOG_LENGTH, out var length);
                var log = new StringBuilder(System.Math.Max(length, 1));
                Native.glGetShaderInfoLog(shader, log.Capacity, out _, log);
                Native.glDeleteShader(shader);
                throw new KhronosException(NO_ERROR, "Shader compilation failed: " + log);
            }

            return shader;
        }

        internal static void DeleteShader(uint shader) => Native.glDeleteShader(shader);

        /// <summary>
        /// Creates a program from compiled shaders and links it; throws <see cref="KhronosException"/>
        /// with the linker's log when it does not link.
        /// </summary>
        internal static uint LinkProgram(params uint[] shaders)
        {
            var program = Native.glCreateProgram();
            if (program == 0)
            {
                throw new KhronosException(Native.glGetError(), "glCreateProgram() failed.");
            }

            foreach (var shader in shaders)
            {
                Native.glAttachShader(program, shader);
            }

            Native.glLinkProgram(program);

            foreach (var shader in shaders)
            {
                Native.glDetachShader(program, shader);
            }

            Native.glGetProgramiv(program, LINK_STATUS, out var status);
            if (status == 0)
            {
                Native.glGetProgramiv(program, INFO_LOG_LENGTH, out var length);
                var log = new StringBuilder(System.Math.Max(length, 1));
                Native.glGetProgramInfoLog(program, log.Capacity, out _, log);
                Native.glDeleteProgram(program);
                throw new KhronosException(NO_ERROR, "Program link failed: " + log);
            }

            return program;
        }

        internal static void DeleteProgram(uint program) => Native.glDeleteProgram(program);

        /// <summary>
        /// The string glGetString gives for <paramref name="name"/>, or null without a current context.
        /// </summary>
        internal static string GetString(StringName name)
        {
            var ptr = Native.glGetString((int)name);
            return ptr == IntPtr.Zero ? null : Marshal.PtrToStringAnsi(ptr);
        }

        [SuppressUnmanagedCodeSecurity]
        static class Native
        {
            [DllImport(Lib)] public static extern void glEnable(int cap);
            [DllImport(Lib)] public static extern void glDisable(int cap);
            [DllImport(Lib)] public static extern void glBlendFunc(int sfactor, int dfactor);
            [DllImport(Lib)] public static extern void glHint(int target, int mode);
            [DllImport(Lib)] public static extern void glLineWidth(float width);
            [DllImport(Lib)] public static extern void glFinish();
            [DllImport(Lib)] public static extern int glGetError();
            [DllImport(Lib)] public static extern IntPtr glGetString(int name);
            [DllImport(Lib)] public static extern void glViewport(int x, int y, int width, int height);
            [DllImport(Lib)] public static extern void glScissor(int x, int y, int width, int height);
            [DllImport(Lib)] public static extern void glMatrixMode(int mode);
            [DllImport(Lib)] public static extern void glLoadIdentity();
            [DllImport(Lib)] public static extern void glLoadMatrixf(float[] m);
            [DllImport(Lib)] public static extern void glTranslatef(float x, float y, float z);
            [DllImport(Lib)] public static extern void glBegin(int mode);
            [DllImport(Lib)] public static extern void glEnd();
            [DllImport(Lib)] public static extern void glVertex2i(int x, int y);
            [DllImport(Lib)] public static extern void glVertex2f(float x, float y);
            [DllImport(Lib)] public static extern void glTexCoord2f(float s, float t);
            [DllImport(Lib)] public static extern void glColor3ub(byte red, byte green, byte blue);
            [DllImport(Lib)] public static extern void glColor4ub(byte red, byte green, byte blue, byte alpha);
            [DllImport(Lib)] public static extern void glGenTextures(int n, [Out] uint[] textures);
            [DllImport(Lib)] public static extern void glDeleteTextures(int n, uint[] textures);
            [DllImport(Lib)] public static extern void glBindTexture(int target, uint texture);
            [DllImport(Lib)] public static extern void glActiveTexture(int texture);
            [DllImport(Lib)] public static extern void glTexParameteri(int target, int pname, int param);
            [DllImport(Lib)] public static extern void glPixelStorei(int pname, int param);
            [DllImport(Lib)] public static extern void glTexImage2D(int target, int level, int internalFormat, int width, int height, int border, int format, int type, IntPtr pixels);
            [DllImport(Lib)] public static extern void glTexSubImage2D(int target, int level, int xoffset, int yoffset, int width, int height, int format, int type, IntPtr pixels);
            [DllImport(Lib)] public static extern void glGenVertexArrays(int n, [Out] uint[] arrays);
            [DllImport(Lib)] public static extern void glDeleteVertexArrays(int n, uint[] arrays);
            [DllImport(Lib)] public static extern void glBindVertexArray(uint array);
            [DllImport(Lib)] public static extern void glDrawArrays(int mode, int first, int count);
            [DllImport(Lib)] public static extern void glUseProgram(uint program);
            [DllImport(Lib)] public static extern int glGetUniformLocation(uint program, string name);
            [DllImport(Lib)] public static extern void glUniform1i(int location, int v0);
            [DllImport(Lib)] public static extern void glUniform4f(int location, float v0, float v1, float v2, float v3);
            [DllImport(Lib)] public static extern void glUniformMatrix4fv(int location, int count, bool transpose, float[] value);
            [DllImport(Lib)] public static extern uint glCreateShader(int type);
            [DllImport(Lib)] public static extern void glShaderSource(uint shader, int count, string[] source, int[] length);
            [DllImport(Lib)] public static extern void glCompileShader(uint shader);
            [DllImport(Lib)] public static extern void glGetShaderiv(uint shader, int pname, out int param);
            [DllImport(Lib)] public static extern void glGetShaderInfoLog(uint shader, int bufSize, out int length, StringBuilder infoLog);
            [DllImport(Lib)] public static extern void glDeleteShader(uint shader);
            [DllImport(Lib)] public static extern uint glCreateProgram();
            [DllImport(Lib)] public static extern void glAttachShader(uint program, uint shader);
            [DllImport(Lib)] public static extern void glDetachShader(uint program, uint shader);
            [DllImport(Lib)] public static extern void glLinkProgram(uint program);
            [DllImport(Lib)] public static extern void glGetProgramiv(uint program, int pname, out int param);
            [DllImport(Lib)] public static extern void glGetProgramInfoLog(uint program, int bufSize, out int length, StringBuilder infoLog);
            [DllImport(Lib)] public static extern void glDeleteProgram(uint program);
        }
    }
}

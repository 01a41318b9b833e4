/*
 * Holds what was gathered about an OpenGL context: the vendor and renderer strings, the GL and
 * GLSL versions, and the extension, limit and method sets. Each value is set once through the
 * constructor and is read-only afterwards.
 */
using System;

namespace Dalledor.OpenGL
{
    internal sealed class DeviceContextDescription
    {
        /// <summary>
        /// None of the arguments is checked, so any of these values may be null.
        /// </summary>
        public DeviceContextDescription(String vendor, String renderer, KhronosVersion glVersion, GlslVersion glslVersion,
                                         Gl.Extensions extensions, Gl.Limits limits, Gl.Methods methods)
        {
            Vendor = vendor;
            Renderer = renderer;
            GlVersion = glVersion;
            GlslVersion = glslVersion;
            GlExtensions = extensions;
            GlLimits = limits;
            GlMethods = methods;
        }

        public String Vendor { get; }

        public String Renderer { get; }

        public KhronosVersion GlVersion { get; }

        public GlslVersion GlslVersion { get; }

        public Gl.Extensions GlExtensions { get; }

        public Gl.Limits GlLimits { get; }

        public Gl.Methods GlMethods { get; }
    }
}

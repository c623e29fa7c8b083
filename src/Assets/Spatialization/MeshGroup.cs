/*
 * Defines codes for face layouts and material properties, plus a byte-packed sequential struct
 * that describes a span of faces and their material handle for interop marshalling.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Oculus.Spatializer.Propagation
{
    public enum FaceType : uint
    {
        TRIANGLES = 0,
        QUADS = 1
    };

    public enum MaterialProperty : uint
    {
        ABSORPTION   = 0,
        TRANSMISSION = 1,
        SCATTERING   = 2
    };

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MeshGroup
    {
        public UIntPtr indexOffset;
        public UIntPtr faceCount;
        /// <summary>
        /// Marshalled as a 4-byte unsigned value, which matches the enum's uint base type.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public FaceType faceType;
        public IntPtr  material;
    }

}

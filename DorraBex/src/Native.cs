using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The native half the messages were built against: memory, vectors and strings in the layout of
/// a 32-bit process. A vector is a 12-byte header of three 32-bit addresses (first, last, end of
/// storage); a string is 24 bytes: the text inline from +0 while the capacity at +20 is below 16,
/// else a 32-bit address at +0, the length at +16. The messages read those addresses through int,
/// so all of this memory comes from an arena mapped below 2 GB, where such a read, even sign
/// extended, gives the address back under 64-bit Mono too.
/// </summary>
public static unsafe class Native
{
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc", SetLastError = true)]
    private static extern int munmap(IntPtr addr, UIntPtr length);

    private const long ArenaLimit = 0x80000000L;
    private const long ChunkSize = 64L << 20;
    private const int PROT_READ_WRITE = 3;
    private const int MAP_PRIVATE_ANONYMOUS_NORESERVE = 0x02 | 0x20 | 0x4000;
    private const int MAP_32BIT = 0x40;

    private static readonly object s_Lock = new object();
    private static byte* s_pNext;
    private static byte* s_pEnd;
    /* Freed blocks by size class: class c holds blocks of 2^c bytes, 8 of them a header. */
    private static readonly IntPtr[] s_FreeBlocks = new IntPtr[40];

    /// <summary>
    /// Maps size bytes below 2 GB: MAP_32BIT on x86-64, elsewhere (arm64) address hints checked
    /// against the limit.
    /// </summary>
    private static byte* Map(long size)
    {
        if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
        {
            IntPtr p = mmap(IntPtr.Zero, (UIntPtr)(ulong)size, PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS_NORESERVE | MAP_32BIT, -1, IntPtr.Zero);
            if ((long)p != -1 && (long)p + size <= ArenaLimit)
            {
                return (byte*)p;
            }
        }
        else
        {
            for (long hint = 0x10000000L; hint + size <= ArenaLimit; hint += 0x10000000L)
            {
                IntPtr p = mmap((IntPtr)hint, (UIntPtr)(ulong)size, PROT_READ_WRITE, MAP_PRIVATE_ANONYMOUS_NORESERVE, -1, IntPtr.Zero);
                if ((long)p != -1 && (long)p + size <= ArenaLimit)
                {
                    return (byte*)p;
                }
                if ((long)p != -1)
                {
                    munmap(p, (UIntPtr)(ulong)size);
                }
            }
        }
        throw new OutOfMemoryException("No native memory left below 2 GB");
    }

    /// <summary>
    /// operator new: uninitialised memory from the arena.
    /// </summary>
    public static void* New(uint size)
    {
        int sizeClass = 4;
        while ((1L << sizeClass) < size + 8L)
        {
            sizeClass++;
        }
        lock (s_Lock)
        {
            byte* block = (byte*)s_FreeBlocks[sizeClass];
            if (block != null)
            {
                s_FreeBlocks[sizeClass] = *(IntPtr*)(block + 8);
            }
            else
            {
                long blockSize = 1L << sizeClass;
                if (s_pEnd - s_pNext < blockSize)
                {
                    long chunk = Math.Max(ChunkSize, blockSize);
                    s_pNext = Map(chunk);
                    s_pEnd = s_pNext + chunk;
                }
                block = s_pNext;
                s_pNext += blockSize;
            }
            *(long*)block = sizeClass;
            return block + 8;
        }
    }

    /// <summary>
    /// operator delete; the size is not needed.
    /// </summary>
    public static void Delete(void* p, uint size)
    {
        DeleteArray(p);
    }

    public static void DeleteArray(void* p)
    {
        if (p != null)
        {
            byte* block = (byte*)p - 8;
            lock (s_Lock)
            {
                long sizeClass = *(long*)block;
                *(IntPtr*)(block + 8) = s_FreeBlocks[sizeClass];
                s_FreeBlocks[sizeClass] = (IntPtr)block;
            }
        }
    }

    #region Vectors
    public static void* NewVector()
    {
        int* vector = (int*)New(12u);
        vector[0] = vector[1] = vector[2] = 0;
        return vector;
    }

    /// <summary>
    /// vector::assign(first, first + size) for any element type, by bytes; the source may lie in
    /// the vector itself.
    /// </summary>
    public static void AssignBytes(void* vector, byte* first, int size)
    {
        int* fields = (int*)vector;
        if (fields[2] - fields[0] < size)
        {
            byte* buffer = (byte*)New((uint)size);
            Buffer.MemoryCopy(first, buffer, size, size);
            DeleteArray((void*)fields[0]);
            fields[0] = (int)buffer;
            fields[2] = fields[0] + size;
        }
        else
        {
            Buffer.MemoryCopy(first, (void*)fields[0], size, size);
        }
        fields[1] = fields[0] + size;
    }

    public static void AssignDoubleRange(void* vector, int first, int last)
    {
        AssignBytes(vector, (byte*)first, last - first);
    }

    public static void AssignIntRange(void* vector, int first, int last)
    {
        AssignBytes(vector, (byte*)first, last - first);
    }

    /// <summary>
    /// vector::operator=.
    /// </summary>
    public static void AssignIntVector(void* vector, void* source)
    {
        if (vector != source)
        {
            AssignIntRange(vector, ((int*)source)[0], ((int*)source)[1]);
        }
    }

    public static void AssignDoubleVector(void* vector, void* source)
    {
        AssignIntVector(vector, source);
    }

    /// <summary>
    /// vector::resize by bytes; new elements are zero.
    /// </summary>
    public static void Resize(void* vector, int size)
    {
        int* fields = (int*)vector;
        int used = fields[1] - fields[0];
        int capacity = fields[2] - fields[0];
        if (capacity < size)
        {
            capacity = Math.Max(size, 2 * capacity);
            byte* buffer = (byte*)New((uint)capacity);
            Buffer.MemoryCopy((void*)fields[0], buffer, used, used);
            DeleteArray((void*)fields[0]);
            fields[0] = (int)buffer;
            fields[2] = fields[0] + capacity;
        }
        for (byte* p = (byte*)fields[0] + used; p < (byte*)fields[0] + size; p++)
        {
            *p = 0;
        }
        fields[1] = fields[0] + size;
    }

    public static void PushBack(void* vector, void* element, int size)
    {
        int used = ((int*)vector)[1] - ((int*)vector)[0];
        Resize(vector, used + size);
        Buffer.MemoryCopy(element, (byte*)((int*)vector)[0] + used, size, size);
    }

    public static void ClearVector(void* vector)
    {
        ((int*)vector)[1] = ((int*)vector)[0];
    }

    /// <summary>
    /// The vector destructor: frees the storage and leaves the header empty.
    /// </summary>
    public static void DestroyVector(void* vector)
    {
        int* fields = (int*)vector;
        DeleteArray((void*)fields[0]);
        fields[0] = fields[1] = fields[2] = 0;
    }

    public static void DestroyIntVector(void* vector)
    {
        DestroyVector(vector);
    }

    public static void DestroyDoubleVector(void* vector)
    {
        DestroyVector(vector);
    }

    /// <summary>
    /// clear() of a vector of vectors: each inner vector is destroyed.
    /// </summary>
    public static void ClearVectorOfVectors(void* vector)
    {
        for (int p = ((int*)vector)[0]; p < ((int*)vector)[1]; p += 12)
        {
            DestroyVector((void*)p);
        }
        ClearVector(vector);
    }

    public static void DestroyVectorOfVectors(void* vector)
    {
        ClearVectorOfVectors(vector);
        DestroyVector(vector);
    }

    public static void DestroyStringVector(void* vector)
    {
        for (int p = ((int*)vector)[0]; p < ((int*)vector)[1]; p += 24)
        {
            DestroyString((void*)p);
        }
        DestroyVector(vector);
    }

    public static byte[] VectorBytes(void* vector)
    {
        byte[] bytes = new byte[((int*)vector)[1] - ((int*)vector)[0]];
        fixed (byte* p = bytes)
        {
            Buffer.MemoryCopy((void*)((int*)vector)[0], p, bytes.Length, bytes.Length);
        }
        return bytes;
    }
    #endregion

    #region Strings
    public static std.basic_string* NewString()
    {
        std.basic_string* s = (std.basic_string*)New(24u);
        *(byte*)s = 0;
        *(int*)((byte*)s + 16) = 0;
        *(int*)((byte*)s + 20) = 15;
        return s;
    }

    public static byte* StringData(void* s)
    {
        return *(uint*)((byte*)s + 20) >= 16u ? (byte*)*(int*)s : (byte*)s;
    }

    public static int StringLength(void* s)
    {
        return *(int*)((byte*)s + 16);
    }

    /// <summary>
    /// string::assign(text, length); the text may lie in the string itself.
    /// </summary>
    public static void AssignString(void* s, byte* text, int length)
    {
        byte* old = *(uint*)((byte*)s + 20) >= 16u ? (byte*)*(int*)s : null;
        byte* data = length < 16 ? (byte*)s : (byte*)New((uint)length + 1);
        Buffer.MemoryCopy(text, data, length, length);
        data[length] = 0;
        if (data != s)
        {
            /* Written 8 bytes wide, so a pointer-wide read of +0 finds the address too. */
            *(long*)s = (long)data;
        }
        *(int*)((byte*)s + 16) = length;
        *(int*)((byte*)s + 20) = length < 16 ? 15 : length;
        DeleteArray(old);
    }

    /// <summary>
    /// The string destructor: frees a separate buffer and leaves the string empty.
    /// </summary>
    public static void DestroyString(void* s)
    {
        AssignString(s, null, 0);
    }

    /// <summary>
    /// marshal_as&lt;String^&gt; of a UTF-8 string.
    /// </summary>
    public static string MarshalAsString(void* s)
    {
        return Encoding.UTF8.GetString(StringData(s), StringLength(s));
    }
    #endregion
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct vector<T>
    {
    }

    /* The messages' name for a vector of int: the 12-byte header above. */
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct IntVector { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    public unsafe struct DoubleVector
    {
        private int m_first;
        private int m_last;
        private int m_end;

        public double* begin() { return (double*)m_first; }

        public double* end() { return (double*)m_last; }

        public void push_back(double* value) { fixed (DoubleVector* p = &this) Native.PushBack(p, value, 8); }

        public void resize(uint n) { fixed (DoubleVector* p = &this) Native.Resize(p, (int)n * 8); }

        public void clear() { m_last = m_first; }

        public void destroy() { fixed (DoubleVector* p = &this) Native.DestroyVector(p); }
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public unsafe struct OrientationVector
    {
        private int m_first;
        private int m_last;
        private int m_end;

        public CBrivonorOrientation* begin() { return (CBrivonorOrientation*)m_first; }

        public CBrivonorOrientation* end() { return (CBrivonorOrientation*)m_last; }

        public void clear() { m_last = m_first; }

        public void destroy() { fixed (OrientationVector* p = &this) Native.DestroyVector(p); }
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct basic_string
    {
    }

    /// <summary>
    /// Managed owner of a native vector. begin() and end() are byte addresses, so their difference
    /// over the element size is the count. Dispose frees the storage, Delete the header.
    /// </summary>
    public unsafe class vectorOf
    {
        public readonly void* m_pVector = Native.NewVector();
        private readonly int m_iElementSize;

        protected vectorOf(int elementSize)
        {
            m_iElementSize = elementSize;
        }

        public int begin() { return ((int*)m_pVector)[0]; }

        public int end() { return ((int*)m_pVector)[1]; }

        public void setEnd(int end) { ((int*)m_pVector)[1] = end; }

        public void setSize(int n) { Native.Resize(m_pVector, n * m_iElementSize); }

        public void push_back(void* element) { Native.PushBack(m_pVector, element, m_iElementSize); }

        public void Dispose() { Native.DestroyVector(m_pVector); }

        public void Delete() { Native.Delete(m_pVector, 12u); }
    }

    public class vectorInt : vectorOf { public vectorInt() : base(4) { } }

    public class vectorDouble : vectorOf { public vectorDouble() : base(8) { } }

    public class vectorBool : vectorOf { public vectorBool() : base(1) { } }

    /// <summary>
    /// Elements of three doubles.
    /// </summary>
    public class vectorDouble3 : vectorOf { public vectorDouble3() : base(24) { } }
}

/// <summary>
/// One tracked tip (232 bytes): position and diameter in millimetres and the 3x4 transform.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 232)]
public struct CBrivonorOrientation
{
    public double m_dX;
    public double m_dY;
    public double m_dZ;
    public double m_dDiameter;
    public double m_dT11, m_dT12, m_dT13, m_dT14;
    public double m_dT21, m_dT22, m_dT23, m_dT24;
    public double m_dT31, m_dT32, m_dT33, m_dT34;

    public double getX(MathUtility.CoordinateUnit unit) { return MathUtility.ConvertTo(m_dX, unit); }

    public double getY(MathUtility.CoordinateUnit unit) { return MathUtility.ConvertTo(m_dY, unit); }

    public double getZ(MathUtility.CoordinateUnit unit) { return MathUtility.ConvertTo(m_dZ, unit); }

    public double getDiameter(MathUtility.CoordinateUnit unit) { return MathUtility.ConvertTo(m_dDiameter, unit); }
}

/// <summary>
/// LED data of one unit (304 bytes), at the offsets CMnsLEDMessage reads.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 304)]
public unsafe struct CMnsLedData
{
    [FieldOffset(0)] public int m_iUnitId;
    [FieldOffset(8)] public double m_dSigma;
    [FieldOffset(16)] public int m_iNumLeds;
    [FieldOffset(24)] public fixed double m_dX[10];
    [FieldOffset(104)] public fixed double m_dY[10];
    [FieldOffset(184)] public fixed double m_dZ[10];
    [FieldOffset(264)] public fixed int m_iLedId[10];
}

public enum EunitStatus
{
    BRIVONOR_OK,
    BRIVONOR_BLACK,
    BRIVONOR_FAIL,
}

/// <summary>
/// Index of a value in the BIT message's 22 board values.
/// </summary>
public enum EBoardValue
{
}

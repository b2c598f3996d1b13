// Stands in for the Windows Runtime API, which these machines lack: the buffers of
// Windows.Storage.Streams and their extensions, for real. The file and stream members are only
// declared for the worker's 3MF methods, which nothing calls, and they throw.
using System;
using System.IO;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public class StorageFile
    {
        public static IAsyncOperation<StorageFile> GetFileFromPathAsync(string path)
        {
            throw new NotSupportedException();
        }

        public IAsyncOperation<IRandomAccessStream> OpenReadAsync()
        {
            throw new NotSupportedException();
        }
    }

    public class StorageFolder
    {
        public static IAsyncOperation<StorageFolder> GetFolderFromPathAsync(string path)
        {
            throw new NotSupportedException();
        }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName)
        {
            throw new NotSupportedException();
        }
    }

    public static class FileIO
    {
        public static IAsyncAction WriteBufferAsync(StorageFile file, IBuffer buffer)
        {
            throw new NotSupportedException();
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
    }

    /// <summary>
    /// A buffer of a fixed number of bytes.
    /// </summary>
    internal class ByteBuffer : IBuffer
    {
        internal readonly byte[] Bytes;

        public ByteBuffer(byte[] bytes)
        {
            Bytes = bytes;
        }
    }

    public interface IRandomAccessStream : IDisposable
    {
        ulong Size { get; }

        void Seek(ulong position);
    }

    public class DataReader : IDisposable
    {
        public DataReader(IRandomAccessStream inputStream)
        {
            throw new NotSupportedException();
        }

        public IAsyncOperation<uint> LoadAsync(uint count)
        {
            throw new NotSupportedException();
        }

        public IBuffer ReadBuffer(uint length)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        /// <summary>
        /// A stream over the buffer's bytes from their start. It cannot grow the buffer, so a
        /// write past its end throws.
        /// </summary>
        public static Stream AsStream(this IBuffer source)
        {
            return new MemoryStream(((ByteBuffer)source).Bytes);
        }

        public static byte[] ToArray(this IBuffer source)
        {
            return (byte[])((ByteBuffer)source).Bytes.Clone();
        }
    }
}

// Stands in for the host program, the "main exe" that starts the worker on Windows, and does the
// host's part and no more: it shares the mesh of an OBJ file, runs the worker and prints the
// repaired mesh. Mono sees named maps and events only inside one process, so the worker runs here
// in an AppDomain of its own.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;

namespace MainExe
{
    public class Program
    {
        public static int Main(string[] args)
        {
            var vertices = new List<double>();
            var normals = new List<double>();
            var indices = new List<uint>();
            foreach (string line in File.ReadLines(args[0]))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 4)
                {
                    continue;
                }
                IEnumerable<string> xyz = words.Skip(1);
                switch (words[0])
                {
                    case "v":
                        vertices.AddRange(xyz.Select(word => double.Parse(word, CultureInfo.InvariantCulture)));
                        break;
                    case "vn":
                        normals.AddRange(xyz.Select(word => double.Parse(word, CultureInfo.InvariantCulture)));
                        break;
                    case "f":
                        indices.AddRange(xyz.Select(word => uint.Parse(word, CultureInfo.InvariantCulture) - 1));
                        break;
                }
            }

            var created = new List<IDisposable>();
            try
            {
                created.Add(Share("MeshDataVerticesCount", BitConverter.GetBytes((uint)vertices.Count / 3)));
                created.Add(Share("MeshDataNormalsCount", BitConverter.GetBytes((uint)normals.Count / 3)));
                created.Add(Share("MeshDataIndicesCount", BitConverter.GetBytes((uint)indices.Count / 3)));
                created.Add(Share("MeshDataVertices", vertices.SelectMany(BitConverter.GetBytes).ToArray()));
                created.Add(Share("MeshDataNormals", normals.SelectMany(BitConverter.GetBytes).ToArray()));
                created.Add(Share("MeshDataIndices", indices.SelectMany(BitConverter.GetBytes).ToArray()));
                var meshFixedEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "MeshFixedEvent");
                var meshFixedReadEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "MeshFixedReadEvent");
                var workerEnded = new ManualResetEvent(false);
                created.AddRange(new IDisposable[] { meshFixedEvent, meshFixedReadEvent, workerEnded });

                string folder = AppDomain.CurrentDomain.BaseDirectory;
                AppDomain worker = AppDomain.CreateDomain("BrivaNo", null, new AppDomainSetup { ApplicationBase = folder });
                var thread = new Thread(() =>
                {
                    worker.ExecuteAssembly(Path.Combine(folder, "BrivaNo.exe"));
                    workerEnded.Set();
                });
                thread.Start();

                bool fixedSet = WaitHandle.WaitAny(new WaitHandle[] { meshFixedEvent, workerEnded }) == 0;
                if (fixedSet)
                {
                    uint vertexCount = BitConverter.ToUInt32(Read("FixedMeshDataVerticesCount", sizeof(uint)), 0);
                    uint normalCount = BitConverter.ToUInt32(Read("FixedMeshDataNormalsCount", sizeof(uint)), 0);
                    uint triangleCount = BitConverter.ToUInt32(Read("FixedMeshDataIndicesCount", sizeof(uint)), 0);
                    PrintTriples("v", Read("FixedMeshDataVertices", sizeof(double) * 3 * (int)vertexCount));
                    PrintTriples("vn", Read("FixedMeshDataNormals", sizeof(double) * 3 * (int)normalCount));
                    byte[] fixedIndices = Read("FixedMeshDataIndices", sizeof(uint) * 3 * (int)triangleCount);
                    for (int i = 0; i < fixedIndices.Length; i += 3 * sizeof(uint))
                    {
                        Console.WriteLine("f {0} {1} {2}",
                            BitConverter.ToUInt32(fixedIndices, i) + 1,
                            BitConverter.ToUInt32(fixedIndices, i + sizeof(uint)) + 1,
                            BitConverter.ToUInt32(fixedIndices, i + 2 * sizeof(uint)) + 1);
                    }
                    meshFixedReadEvent.Set();
                }
                thread.Join();
                AppDomain.Unload(worker);

                if (!fixedSet)
                {
                    Console.Error.WriteLine("The repair failed; see Log.txt beside BrivaNo.exe.");
                    return 1;
                }
                return 0;
            }
            finally
            {
                created.ForEach(item => item.Dispose());
            }
        }

        /// <summary>
        /// Creates a named map holding the bytes. A map cannot be empty, so it holds at least one
        /// byte.
        /// </summary>
        static MemoryMappedFile Share(string name, byte[] bytes)
        {
            MemoryMappedFile map = MemoryMappedFile.CreateNew(name, Math.Max(bytes.Length, 1));
            using (MemoryMappedViewStream stream = map.CreateViewStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
            return map;
        }

        static void PrintTriples(string kind, byte[] doubles)
        {
            for (int i = 0; i < doubles.Length; i += 3 * sizeof(double))
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", kind,
                    BitConverter.ToDouble(doubles, i),
                    BitConverter.ToDouble(doubles, i + sizeof(double)),
                    BitConverter.ToDouble(doubles, i + 2 * sizeof(double))));
            }
        }

        static byte[] Read(string name, int count)
        {
            byte[] bytes = new byte[count];
            using (MemoryMappedFile map = MemoryMappedFile.OpenExisting(name))
            using (MemoryMappedViewStream stream = map.CreateViewStream())
            {
                stream.Read(bytes, 0, count);
            }
            return bytes;
        }
    }
}

// Stands in for the Windows Runtime API, which these machines lack: the 3D printing model of
// Windows.Graphics.Printing3D. RepairAsync repairs the mesh buffers plainly, for real; the 3MF
// package is only declared for the worker's 3MF methods, which nothing calls, and it throws.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.UI;

namespace Windows.Graphics.Printing3D
{
    public enum Printing3DBufferFormat
    {
        Printing3DDouble,
        Printing3DUInt
    }

    public enum Printing3DModelUnit
    {
        Millimeter
    }

    public struct Printing3DBufferDescription
    {
        public Printing3DBufferFormat Format;
        public uint Stride;
    }

    public class Printing3DColorMaterial
    {
        public Color Color { get; set; }
    }

    public class Printing3DBaseMaterial
    {
        public static string Pla { get { return "Pla"; } }

        public static string Abs { get { return "Abs"; } }

        public string Name { get; set; }

        public Printing3DColorMaterial Color { get; set; }
    }

    public class Printing3DBaseMaterialGroup
    {
        /// <summary>
        /// The group id only matters in a 3MF package, which this stand-in does not write.
        /// </summary>
        public Printing3DBaseMaterialGroup(uint materialGroupId)
        {
        }

        public IList<Printing3DBaseMaterial> Bases { get; } = new List<Printing3DBaseMaterial>();
    }

    public class Printing3DMaterial
    {
        public IList<Printing3DBaseMaterialGroup> BaseGroups { get; } = new List<Printing3DBaseMaterialGroup>();
    }

    public class Printing3DMesh
    {
        private ByteBuffer vertexPositions;

        private ByteBuffer vertexNormals;

        private ByteBuffer triangleIndices;

        public uint VertexCount { get; set; }

        // Counts triangles, not indices.
        public uint IndexCount { get; set; }

        public Printing3DBufferDescription VertexPositionsDescription { get; set; }

        public Printing3DBufferDescription VertexNormalsDescription { get; set; }

        public Printing3DBufferDescription TriangleIndicesDescription { get; set; }

        public void CreateVertexPositions(uint value)
        {
            vertexPositions = new ByteBuffer(new byte[value]);
        }

        public IBuffer GetVertexPositions()
        {
            return vertexPositions;
        }

        public void CreateVertexNormals(uint value)
        {
            vertexNormals = new ByteBuffer(new byte[value]);
        }

        public IBuffer GetVertexNormals()
        {
            return vertexNormals;
        }

        public void CreateTriangleIndices(uint value)
        {
            triangleIndices = new ByteBuffer(new byte[value]);
        }

        public IBuffer GetTriangleIndices()
        {
            return triangleIndices;
        }

        /// <summary>
        /// Welds vertices whose x, y and z are equal, drops triangles left with a repeated corner
        /// and drops vertices that no kept triangle uses. Each kept vertex keeps its normal.
        /// </summary>
        internal void Repair()
        {
            // This stub reads positions and normals as doubles and indices as uints, whatever
            // Format and Stride the descriptions give. The Windows class reads each buffer as its
            // description states.
            double[] positions = Read<double>(vertexPositions, VertexCount * 3);
            double[] normals = Read<double>(vertexNormals, VertexCount * 3);
            uint[] indices = Read<uint>(triangleIndices, IndexCount * 3);

            // Each vertex goes to the first one at the same place.
            var firstAt = new Dictionary<Tuple<double, double, double>, uint>();
            uint[] welded = new uint[VertexCount];
            for (uint v = 0; v < VertexCount; v++)
            {
                var place = Tuple.Create(positions[3 * v], positions[3 * v + 1], positions[3 * v + 2]);
                if (!firstAt.TryGetValue(place, out welded[v]))
                {
                    firstAt.Add(place, welded[v] = v);
                }
            }

            var corners = new List<uint>();
            for (int t = 0; t < indices.Length; t += 3)
            {
                uint a = welded[indices[t]], b = welded[indices[t + 1]], c = welded[indices[t + 2]];
                if (a != b && b != c && c != a)
                {
                    corners.AddRange(new[] { a, b, c });
                }
            }

            // Used vertices keep their order and are numbered anew.
            var used = new HashSet<uint>(corners);
            uint[] renumbered = new uint[VertexCount];
            var keptPositions = new List<double>();
            var keptNormals = new List<double>();
            for (uint v = 0; v < VertexCount; v++)
            {
                if (used.Contains(v))
                {
                    renumbered[v] = (uint)keptPositions.Count / 3;
                    keptPositions.AddRange(new ArraySegment<double>(positions, 3 * (int)v, 3));
                    keptNormals.AddRange(new ArraySegment<double>(normals, 3 * (int)v, 3));
                }
            }

            VertexCount = (uint)keptPositions.Count / 3;
            IndexCount = (uint)corners.Count / 3;
            vertexPositions = Write(keptPositions.ToArray());
            vertexNormals = Write(keptNormals.ToArray());
            triangleIndices = Write(corners.Select(corner => renumbered[corner]).ToArray());
        }

        private static T[] Read<T>(ByteBuffer buffer, uint count)
        {
            T[] values = new T[count];
            Buffer.BlockCopy(buffer.Bytes, 0, values, 0, Buffer.ByteLength(values));
            return values;
        }

        private static ByteBuffer Write(Array values)
        {
            byte[] bytes = new byte[Buffer.ByteLength(values)];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            return new ByteBuffer(bytes);
        }
    }

    public class Printing3DModel
    {
        public IList<Printing3DMesh> Meshes { get; } = new List<Printing3DMesh>();

        public Printing3DModelUnit Unit { get; set; }

        public IDictionary<string, string> Metadata { get; } = new Dictionary<string, string>();

        public Printing3DMaterial Material { get; } = new Printing3DMaterial();

        /// <summary>
        /// In this stub the action wraps a thread-pool Task that runs Repair on each mesh in turn.
        /// An exception from Repair surfaces only when the action is awaited. The Windows class
        /// returns a Windows Runtime action instead.
        /// </summary>
        public IAsyncAction RepairAsync()
        {
            return new TaskAction(Task.Run(() =>
            {
                foreach (Printing3DMesh mesh in Meshes)
                {
                    mesh.Repair();
                }
            }));
        }
    }

    public class Printing3D3MFPackage
    {
        public IAsyncOperation<Printing3DModel> LoadModelFromPackageAsync(IRandomAccessStream value)
        {
            throw new NotSupportedException();
        }

        public IAsyncAction SaveModelToPackageAsync(Printing3DModel value)
        {
            throw new NotSupportedException();
        }

        public IAsyncOperation<IRandomAccessStream> SaveAsync()
        {
            throw new NotSupportedException();
        }
    }
}

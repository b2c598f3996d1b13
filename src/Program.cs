/*
 * Waits for another process to publish a triangle mesh in named shared-memory maps, with three
 * 4-byte counts followed by raw vertex, normal and index arrays. It rebuilds the mesh as a
 * Printing3DModel and calls the Windows 3D printing repair on it. It then publishes the first mesh
 * of the repaired model in a second set of named maps, which use the same layout with "Fixed"
 * prefixed names. A pair of named events carries out the handshake: it sets "MeshFixedEvent" when
 * the output is ready, then blocks on "MeshFixedReadEvent" until the other side has read it. Each
 * step is logged to Log.txt beside the executable.
 */
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Graphics.Printing3D;
using Windows.UI;
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;

namespace BrivaNo
{
    /// <summary>
    /// Static holder for the input and output maps, their view streams and the log writer that
    /// every method shares.
    /// </summary>
    class Program
    {
        // Mem mapped files and streams


        public static MemoryMappedFile meshDataVerticesCount;

        public static MemoryMappedFile meshDataNormalsCount;

        public static MemoryMappedFile meshDataIndicesCount;

        public static MemoryMappedFile meshDataVertices;

        public static MemoryMappedFile meshDataNormals;

        public static MemoryMappedFile meshDataIndices;




        /// <summary>
        /// View streams over the six input maps, opened in MemOpenForRead and read by MainAsync,
        /// counts first. Each Read advances the stream position, so each stream is read exactly
        /// once from offset zero.
        /// </summary>
        public static MemoryMappedViewStream meshDataVerticesCountStream;

        public static MemoryMappedViewStream meshDataNormalsCountStream;

        public static MemoryMappedViewStream meshDataIndicesCountStream;

        public static MemoryMappedViewStream meshDataVerticesStream;

        public static MemoryMappedViewStream meshDataNormalsStream;

        public static MemoryMappedViewStream meshDataIndicesStream;


        /// <summary>
        /// Output maps created by MemOpenForWrite. They stay open until the process exits, which is
        /// after the other process signals that it has read them.
        /// </summary>
        public static MemoryMappedFile fixedMeshDataVerticesCount;

        public static MemoryMappedFile fixedMeshDataNormalsCount;

        public static MemoryMappedFile fixedMeshDataIndicesCount;

        public static MemoryMappedFile fixedMeshDataVertices;

        public static MemoryMappedFile fixedMeshDataNormals;

        public static MemoryMappedFile fixedMeshDataIndices;


        /// <summary>
        /// Opens all six input maps by name and a view stream on each. It returns true only if
        /// every open succeeds. OpenExisting throws while the producer has not yet created a map,
        /// so MainAsync calls this in a loop until it returns true.
        /// </summary>
        public static bool MemOpenForRead()
        {
            try
            {
                file.WriteLine("Looking for MeshDataVerticesCount");
                meshDataVerticesCount = MemoryMappedFile.OpenExisting("MeshDataVerticesCount");
                file.WriteLine("Looking for MeshDataNormalsCount");
                meshDataNormalsCount = MemoryMappedFile.OpenExisting("MeshDataNormalsCount");
                file.WriteLine("Looking for MeshDataIndicesCount");
                meshDataIndicesCount = MemoryMappedFile.OpenExisting("MeshDataIndicesCount");
                file.WriteLine("Looking for MeshDataVertices");
                meshDataVertices = MemoryMappedFile.OpenExisting("MeshDataVertices");
                file.WriteLine("Looking for MeshDataNormals");
                meshDataNormals = MemoryMappedFile.OpenExisting("MeshDataNormals");
                file.WriteLine("Looking for MeshDataIndices");
                meshDataIndices = MemoryMappedFile.OpenExisting("MeshDataIndices");


                // Streams are created only after all six maps exist, so a failed attempt never
                // leaves a stream pointing at a map that was closed in the catch.
                meshDataVerticesCountStream = meshDataVerticesCount.CreateViewStream();
                meshDataNormalsCountStream = meshDataNormalsCount.CreateViewStream();
                meshDataIndicesCountStream = meshDataIndicesCount.CreateViewStream();
                meshDataVerticesStream = meshDataVertices.CreateViewStream();
                meshDataNormalsStream = meshDataNormals.CreateViewStream();
                meshDataIndicesStream = meshDataIndices.CreateViewStream();

                file.WriteLine("Streams created");


                return true;
            }
            catch
            {
                // A partial success is treated the same as a failure. Maps opened before the throw
                // are closed and opened again on the next attempt.
                meshDataVerticesCount?.Dispose();
                meshDataNormalsCount?.Dispose();
                meshDataIndicesCount?.Dispose();
                meshDataVertices?.Dispose();
                meshDataNormals?.Dispose();
                meshDataIndices?.Dispose();
                return false;
            }

        }

        /// <summary>
        /// Publishes the first mesh of the repaired model. It creates six named maps and then fills
        /// them in the same layout MainAsync reads: a 4-byte count per array, then the raw buffers.
        /// CreateNew throws if a map with the same name already exists, and the exception reaches
        /// the catch in MainAsync.
        /// </summary>
        public static void MemOpenForWrite(Printing3DModel model)
        {
            file.WriteLine("Model meshes count = ");
            // Any meshes after index zero are logged in this count but are not written out.
            file.WriteLine(model.Meshes.Count());
            file.WriteLine("Creating memory for Vertices Count\n");
            // Write Vertices Count
            fixedMeshDataVerticesCount = MemoryMappedFile.CreateNew("FixedMeshDataVerticesCount", sizeof(uint));
            file.WriteLine("Creating memory for Normals Count\n");
            // Write Normals Count
            fixedMeshDataNormalsCount = MemoryMappedFile.CreateNew("FixedMeshDataNormalsCount", sizeof(uint));
            file.WriteLine("Creating memory for Indices Count\n");
            // Write Indices Count
            fixedMeshDataIndicesCount = MemoryMappedFile.CreateNew("FixedMeshDataIndicesCount", sizeof(uint));

            file.WriteLine("Creating memory for Vertices\n");
            // Write Vertices
            file.WriteLine("Vertices size = ");
            // The counts logged and sized here are read after repair, so they may differ from the
            // input counts.
            file.WriteLine(model.Meshes[0].VertexCount);


            // Three doubles per vertex. For example, 8 vertices give 8 * 8 * 3 = 192 bytes.
            fixedMeshDataVertices = MemoryMappedFile.CreateNew("FixedMeshDataVertices", sizeof(double) * model.Meshes[0].VertexCount * 3);

            file.WriteLine("Creating memory for Normals\n");
            // Write Normals
            file.WriteLine("Normals size = ");
            file.WriteLine(model.Meshes[0].VertexCount);
            // Normals are sized by the vertex count, one normal per vertex, and match the normals
            // count written below.
            fixedMeshDataNormals = MemoryMappedFile.CreateNew("FixedMeshDataNormals", sizeof(double) * model.Meshes[0].VertexCount * 3);

            file.WriteLine("Creating memory for Indices\n");
            // Write Indices
            file.WriteLine("Indices size = ");
            file.WriteLine(model.Meshes[0].IndexCount);
            // IndexCount is the number of triangles, as SetTriangleIndicesAsync shows, so three
            // 4-byte indices are reserved per triangle. For example, 12 triangles give 144 bytes.
            fixedMeshDataIndices = MemoryMappedFile.CreateNew("FixedMeshDataIndices", sizeof(uint) * model.Meshes[0].IndexCount * 3);
            file.WriteLine("Creation Ended\n");

            // Write in memory
            file.WriteLine("Writing Vertices Count size ");
            file.WriteLine(model.Meshes[0].VertexCount);
            using (MemoryMappedViewStream meshDataVerticesCountWriter = fixedMeshDataVerticesCount.CreateViewStream())
            {
                // GetBytes on a uint yields 4 bytes in machine byte order, which matches the
                // BitConverter.ToUInt32 read in MainAsync.
                byte[] countAsBytes = BitConverter.GetBytes(model.Meshes[0].VertexCount);
                BinaryWriter countWriter = new BinaryWriter(meshDataVerticesCountWriter);
                countWriter.Write(countAsBytes, 0, countAsBytes.Count());
            }
            file.WriteLine("Writing Normals Count size ");
            // The normals count is the vertex count because normals are stored per vertex.
            file.WriteLine(model.Meshes[0].VertexCount);
            using (MemoryMappedViewStream meshDataNormalsCountWriter = fixedMeshDataNormalsCount.CreateViewStream())
            {
                byte[] countAsBytes = BitConverter.GetBytes(model.Meshes[0].VertexCount);
                BinaryWriter countWriter = new BinaryWriter(meshDataNormalsCountWriter);
                countWriter.Write(countAsBytes, 0, countAsBytes.Count());
            }
            file.WriteLine("Writing Indices Count size ");
            file.WriteLine(model.Meshes[0].IndexCount);
            using (MemoryMappedViewStream meshDataIndicesCountWriter = fixedMeshDataIndicesCount.CreateViewStream())
            {
                byte[] countAsBytes = BitConverter.GetBytes(model.Meshes[0].IndexCount);
                BinaryWriter countWriter = new BinaryWriter(meshDataIndicesCountWriter);
                countWriter.Write(countAsBytes, 0, countAsBytes.Count());
            }

            file.WriteLine("Writing Vertices");
            using (MemoryMappedViewStream meshDataVerticesWriter = fixedMeshDataVertices.CreateViewStream())
            {
                // Copies the mesh's vertex buffer byte for byte, so the shared map holds the same
                // packed doubles the mesh stores.
                byte[] verticesAsBytes = model.Meshes[0].GetVertexPositions().ToArray();
                BinaryWriter verticesWriter = new BinaryWriter(meshDataVerticesWriter);
                verticesWriter.Write(verticesAsBytes, 0, verticesAsBytes.Count());
            }

            file.WriteLine("Writing Normals");
            using (MemoryMappedViewStream meshDataNormalsWriter = fixedMeshDataNormals.CreateViewStream())
            {
                byte[] normalsAsBytes = model.Meshes[0].GetVertexNormals().ToArray();
                BinaryWriter normalsWriter = new BinaryWriter(meshDataNormalsWriter);
                normalsWriter.Write(normalsAsBytes, 0, normalsAsBytes.Count());
            }

            file.WriteLine("Writing Indices");
            using (MemoryMappedViewStream meshDataIndicesWriter = fixedMeshDataIndices.CreateViewStream())
            {
                // The mesh index buffer uses the Printing3DUInt format, so these bytes are 4-byte
                // unsigned indices, three per triangle.
                byte[] indicesAsBytes = model.Meshes[0].GetTriangleIndices().ToArray();
                BinaryWriter indicesWriter = new BinaryWriter(meshDataIndicesWriter);
                indicesWriter.Write(indicesAsBytes, 0, indicesAsBytes.Count());
            }

            file.WriteLine("Writing finished");
        }

        /// <summary>
        /// Created by the static initializer before Main runs. Passing false overwrites any log
        /// left by an earlier run.
        /// </summary>
        public static StreamWriter file = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\Log.txt", false);

        static void Main()
        {
            // Flushes every line as it is written, so the log stays readable even if the process
            // blocks on an event or ends early.
            file.AutoFlush = true;
             // Blocks the synchronous entry point until the whole read, repair and publish
             // sequence finishes. The log is closed only after that.
             MainAsync().Wait();
            file.Close();
        }

        /// <summary>
        /// Performs the whole exchange in a fixed order. It opens the input, reads the three
        /// counts, reads the arrays sized by those counts, builds and repairs the model, then
        /// publishes the result and does the event handshake.
        /// </summary>
        private static async Task MainAsync()
        {

            // Retries until the producer has created all six input maps, logging a line on each
            // attempt.
            do
            {
                file.WriteLine("Opening memory...");
            } while (!MemOpenForRead());

            file.WriteLine("Memory opened");

            // Read mesh data
            // Vertices
            byte[] meshDataVerticesCountBytes = new byte[sizeof(uint)];
            // Each count is the first 4 bytes of its own map and is decoded with BitConverter in
            // machine byte order.
            meshDataVerticesCountStream.Read(meshDataVerticesCountBytes, 0, sizeof(uint));
            uint meshVerticesCount = BitConverter.ToUInt32(meshDataVerticesCountBytes, 0);
            file.WriteLine("Vertices ");
            file.WriteLine(meshVerticesCount);

            // Normals
            byte[] meshDataNormalsCountBytes = new byte[sizeof(uint)];
            meshDataNormalsCountStream.Read(meshDataNormalsCountBytes, 0, sizeof(uint));
            uint meshNormalsCount = BitConverter.ToUInt32(meshDataNormalsCountBytes, 0);
            file.WriteLine("Normals ");
            file.WriteLine(meshNormalsCount);

            // Indices
            byte[] meshDataIndicesCountBytes = new byte[sizeof(uint)];
            file.WriteLine("Reading Indices Count Stream...");
            meshDataIndicesCountStream.Read(meshDataIndicesCountBytes, 0, sizeof(uint));
            uint meshIndicesCount = BitConverter.ToUInt32(meshDataIndicesCountBytes, 0);
            file.WriteLine("Indices ");
            file.WriteLine(meshIndicesCount);

            // Read vertices
            byte[] bufferVertices = new byte[sizeof(double) * meshVerticesCount * 3];
            double[] resultVertices = new double[meshVerticesCount * 3];
            file.WriteLine("Reading Vertices...");

            // The byte count is 8 bytes per double times 3 per vertex. For example, a count of 8
            // gives 192 bytes, which BlockCopy then reinterprets as 24 doubles.
            meshDataVerticesStream.Read(bufferVertices, 0, sizeof(double) * (Int32)meshVerticesCount * 3);

            // BlockCopy copies raw bytes into the double array without conversion, so the producer
            // must write little-endian IEEE doubles packed with no gaps.
            Buffer.BlockCopy(bufferVertices, 0, resultVertices, 0, sizeof(double) * (Int32)meshVerticesCount * 3);

            // Logs one x,y,z triple per line, stepping through the flat array three values at a
            // time.
            for (int i = 0; i < meshVerticesCount * 3; i += 3)
            {
                file.WriteLine(resultVertices[i] + "," + resultVertices[i + 1] + "," + resultVertices[i + 2]);
            }

            // Read normals
            byte[] bufferNormals = new byte[sizeof(double) * meshNormalsCount * 3];
            double[] resultNormals = new double[meshNormalsCount * 3];
            file.WriteLine("Reading Normals...");

            // Normals use the same layout as vertices, three doubles each, sized by their own
            // count.
            meshDataNormalsStream.Read(bufferNormals, 0, sizeof(double) * (Int32)meshNormalsCount * 3);

            Buffer.BlockCopy(bufferNormals, 0, resultNormals, 0, sizeof(double) * (Int32)meshNormalsCount * 3);

            for (int i = 0; i < meshNormalsCount * 3; i += 3)
            {
                file.WriteLine(resultNormals[i] + "," + resultNormals[i + 1] + "," + resultNormals[i + 2]);
            }

            // Read indices
            byte[] bufferIndices = new byte[sizeof(uint) * meshIndicesCount * 3];
            uint[] resultIndices = new uint[meshIndicesCount * 3];
            file.WriteLine("Reading Indices...");

            // The indices count counts triangles, so three uints are read per triangle. For
            // example, a count of 12 reads 144 bytes into 36 indices.
            meshDataIndicesStream.Read(bufferIndices, 0, sizeof(uint) * (Int32)meshIndicesCount * 3);

            Buffer.BlockCopy(bufferIndices, 0, resultIndices, 0, sizeof(uint) * (Int32)meshIndicesCount * 3);

            for (int i = 0; i < meshIndicesCount * 3; i += 3)
            {
                file.WriteLine(resultIndices[i] + "," + resultIndices[i + 1] + "," + resultIndices[i + 2]);
            }


            // Create model
           

            file.WriteLine("Creating model...");
            Printing3DModel model = new Printing3DModel();
            // Builds one mesh from the flat arrays and attaches materials before the repair.
            await CreateData(model, resultVertices, resultNormals, resultIndices);

                        file.WriteLine("Model created");


            file.WriteLine("Repairing...");
            // Any failure in the repair, in creating the output maps or in opening either event
            // ends up in this catch, which only logs it. In that case the other process is never
            // signalled.
            try
            {
                await model.RepairAsync().AsTask();
                file.WriteLine("Repaired, writing memory for reading");
                // The output maps must exist before the event is set, because the other process
                // opens them as soon as it is signalled.
                MemOpenForWrite(model);
                file.WriteLine("Looking for Mesh Fixed event");
                // OpenExisting throws if the other process has not created the event, and that
                // also lands in the catch below.
                EventWaitHandle meshFixedEvent = EventWaitHandle.OpenExisting("MeshFixedEvent");
                file.WriteLine("Got Mesh Fixed event");
                meshFixedEvent.Set();
                file.WriteLine("Event set");

                EventWaitHandle meshFixedReadEvent = EventWaitHandle.OpenExisting("MeshFixedReadEvent");
                file.WriteLine("Wait for Mesh Fixed Read event...");
                // Blocks until the other process has read the output. Returning earlier would let
                // Main finish and the process exit, which closes the output maps.
                meshFixedReadEvent.WaitOne();
                file.WriteLine("Event set called from main exe");


                file.WriteLine("Fix done.");
            }
            catch
            {
                file.WriteLine("Repair failed.");
            }
            


        }

        /// <summary>
        /// Loads a model from a 3MF package file on disk through a StorageFile stream. The stream
        /// is disposed once loading completes.
        /// </summary>
        private static async Task<Printing3DModel> LoadModelFrom3MF()
        {

            StorageFile inputFile = await StorageFile.GetFileFromPathAsync(Path.Combine(@"C:\DUMP", "test.3mf"));

            Printing3D3MFPackage modelPackage = new Printing3D3MFPackage();
            using (IRandomAccessStream randomInputStream = await inputFile.OpenReadAsync())
            {
                return await modelPackage.LoadModelFromPackageAsync(randomInputStream);
            }
        }

        /// <summary>
        /// Serialises the model as a 3MF package and writes it to a new file beside the executable.
        /// CreateFileAsync with only a name fails if that file already exists.
        /// </summary>
        private static async Task Save3MF(Printing3DModel model, string fileName)
        {
            StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(AppDomain.CurrentDomain.BaseDirectory);
            StorageFile outputFile = await folder.CreateFileAsync(fileName);

            Printing3D3MFPackage package = new Printing3D3MFPackage();
            await package.SaveModelToPackageAsync(model);
            IRandomAccessStream randomAccessStream = await package.SaveAsync();

            using (randomAccessStream)
            {
                // Rewinds to the start of the package stream so the reader loads the package from
                // its first byte.
                randomAccessStream.Seek(0);
                //The size of the stream needs to be passed to the DataReader
                using (var reader = new DataReader(randomAccessStream))
                {
                    await reader.LoadAsync((uint)randomAccessStream.Size);
                    // The size is cast to uint, so the package is read in a single buffer of the
                    // whole stream.
                    IBuffer buffer = reader.ReadBuffer((uint)randomAccessStream.Size);
                    await FileIO.WriteBufferAsync(outputFile, buffer);
                }
            }
        }
        /// <summary>
        /// Fills a new mesh from the three flat arrays, sets the model unit to millimetres and adds
        /// metadata and one base material group. The vertices must be set before the normals,
        /// because SetNormalsAsync sizes its buffer from the mesh.VertexCount that SetVerticesAsync
        /// sets.
        /// </summary>
        static async Task CreateData(Printing3DModel model, double[] vertices, double[] normals, uint[] indices)
        {
            Printing3DMesh mesh = new Printing3DMesh();

            await SetVerticesAsync(mesh, vertices);
            await SetNormalsAsync(mesh, normals);
            await SetTriangleIndicesAsync(mesh, indices);
            model.Meshes.Add(mesh);

            //Colors
            model.Unit = Printing3DModelUnit.Millimeter;
            model.Metadata.Add("Title", "Cube");
            model.Metadata.Add("Designer", "John Smith");
            model.Metadata.Add("CreationDate", "1/1/2016");
            // The group receives two base materials below, each paired with one of the color
            // materials created next.
            Printing3DBaseMaterialGroup materialGroup = new Printing3DBaseMaterialGroup(1);
            Color colorGreen = Color.FromArgb(255, 20, 20, 90);
            Color colorPla = Color.FromArgb(255, 250, 120, 45);
            Color colorAbs = Color.FromArgb(255, 1, 250, 200);

            Printing3DColorMaterial colorMaterialGreen = new Printing3DColorMaterial();
            colorMaterialGreen.Color = colorGreen;
            Printing3DColorMaterial colorMaterialPla = new Printing3DColorMaterial();
            colorMaterialPla.Color = colorPla;
            Printing3DColorMaterial colorMaterialAbs = new Printing3DColorMaterial();
            colorMaterialAbs.Color = colorAbs;

            Printing3DBaseMaterial materialPla = new Printing3DBaseMaterial();
            materialPla.Name = Printing3DBaseMaterial.Pla;
            materialPla.Color = colorMaterialGreen;
            Printing3DBaseMaterial materialAbs = new Printing3DBaseMaterial();
            materialAbs.Name = Printing3DBaseMaterial.Abs;
            materialAbs.Color = colorMaterialPla;

            materialGroup.Bases.Add(materialPla);
            materialGroup.Bases.Add(materialAbs);
            model.Material.BaseGroups.Add(materialGroup);
        }

        /// <summary>
        /// Describes vertex positions as three doubles per vertex. It sets VertexCount to the array
        /// length divided by 3, allocates 24 bytes per vertex and writes each double as 8 bytes in
        /// array order.
        /// </summary>
        static async Task SetVerticesAsync(Printing3DMesh mesh, double[] vertices)
        {
            Printing3DBufferDescription vertexDescription;
            vertexDescription.Format = Printing3DBufferFormat.Printing3DDouble;
            vertexDescription.Stride = 3;
            mesh.VertexPositionsDescription = vertexDescription;
            // Integer division drops any trailing values that do not form a full triple. For
            // example, 24 doubles give a VertexCount of 8.
            mesh.VertexCount = (uint)vertices.Count() / 3;
            file.WriteLine("vertices.Count() = ");
            file.WriteLine(mesh.VertexCount);
            // 24 bytes is three 8-byte doubles. For example, 8 vertices give a 192-byte buffer,
            // exactly the bytes written by the loop below.
            mesh.CreateVertexPositions(24 * mesh.VertexCount);

            using (Stream stream = mesh.GetVertexPositions().AsStream())
            {
                foreach (double pos in vertices)
                {
                    byte[] posBytes = BitConverter.GetBytes(pos);
                    await stream.WriteAsync(posBytes, 0, posBytes.Length);
                }
            }
        }

        /// <summary>
        /// Describes normals as three doubles each. The buffer is sized from mesh.VertexCount
        /// rather than from the normals array, so it relies on SetVerticesAsync having run first.
        /// </summary>
        static async Task SetNormalsAsync(Printing3DMesh mesh, double[] normals)
        {
            Printing3DBufferDescription vertexNormalsDescription;
            vertexNormalsDescription.Format = Printing3DBufferFormat.Printing3DDouble;
            vertexNormalsDescription.Stride = 3;
            mesh.VertexNormalsDescription = vertexNormalsDescription;
            file.WriteLine("normals.Count() = ");
            // Only logs the count derived from the array; the mesh keeps the vertex count as its
            // normal count.
            file.WriteLine(normals.Count() / 3);
            mesh.CreateVertexNormals(24 * mesh.VertexCount);

            using (Stream stream = mesh.GetVertexNormals().AsStream())
            {
                foreach (double norm in normals)
                {
                    byte[] normBytes = BitConverter.GetBytes(norm);
                    await stream.WriteAsync(normBytes, 0, normBytes.Length);
                }
            }
        }

        /// <summary>
        /// Describes triangle indices as three uints per triangle. Despite its name, IndexCount
        /// ends up holding the number of triangles, which is the array length divided by 3.
        /// </summary>
        static async Task SetTriangleIndicesAsync(Printing3DMesh mesh, uint[] indices)
        {
            // Ensure buffer is big enough for each of three indices per facet.
            Printing3DBufferDescription triangleIndicesDescription;
            triangleIndicesDescription.Format = Printing3DBufferFormat.Printing3DUInt;
            triangleIndicesDescription.Stride = 3;
            mesh.TriangleIndicesDescription = triangleIndicesDescription;
            mesh.IndexCount = (uint)indices.Count() / 3;
            file.WriteLine("indices.Count() = ");
            file.WriteLine(mesh.IndexCount);
            // 12 bytes is three 4-byte indices per triangle. For example, 36 indices give 12
            // triangles and a 144-byte buffer.
            mesh.CreateTriangleIndices(12 * mesh.IndexCount);

            using (Stream stream = mesh.GetTriangleIndices().AsStream())
            {
                foreach (uint index in indices)
                {
                    byte[] indexByte = BitConverter.GetBytes(index);
                    await stream.WriteAsync(indexByte, 0, indexByte.Length);
                }
            }
        }
    }
}

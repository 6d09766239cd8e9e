namespace FendaTo.Common
{
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

    /// <summary>
    /// Reads Wavefront .obj files into meshes: positions, texture coordinates, normals and faces
    /// of any size, split into triangle fans. Objects, groups and materials are not kept, so the
    /// whole file becomes one mesh. X is mirrored and the winding reversed, as Unity's own importer
    /// does, to turn the file's right-handed space into Unity's left-handed one.
    /// </summary>
    public static class MeshImporter
    {
        public delegate void MeshCallback(Mesh mesh);

        /// <summary>
        /// Reads the file at once and hands the mesh to onLoaded, named after the file. Normals
        /// are calculated when the file has none.
        /// </summary>
        public static void LoadMesh(string path, MeshCallback onLoaded)
        {
            Mesh mesh = ParseObj(FileManager.ReadFile(path));
            mesh.name = FileManager.GetFileNameWithoutExtention(path);
            if (onLoaded != null) onLoaded(mesh);
        }

        private static Mesh ParseObj(string text)
        {
            var positions = new List<Vector3>();
            var uvs = new List<Vector2>();
            var normals = new List<Vector3>();

            var vertices = new List<Vector3>();
            var vertexUvs = new List<Vector2>();
            var vertexNormals = new List<Vector3>();
            var triangles = new List<int>();
            // One mesh vertex per distinct "v/vt/vn" corner.
            var corners = new Dictionary<string, int>();

            foreach (string rawLine in text.Split('\n'))
            {
                string[] parts = rawLine.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;

                switch (parts[0])
                {
                    case "v":
                        positions.Add(new Vector3(-Number(parts, 1), Number(parts, 2), Number(parts, 3)));
                        break;
                    case "vt":
                        uvs.Add(new Vector2(Number(parts, 1), Number(parts, 2)));
                        break;
                    case "vn":
                        normals.Add(new Vector3(-Number(parts, 1), Number(parts, 2), Number(parts, 3)));
                        break;
                    case "f":
                        var face = new List<int>();
                        for (int i = 1; i < parts.Length; i++)
                        {
                            int index;
                            if (!corners.TryGetValue(parts[i], out index))
                            {
                                string[] refs = parts[i].Split('/');
                                index = vertices.Count;
                                vertices.Add(positions[Reference(refs, 0, positions.Count)]);
                                int uv = Reference(refs, 1, uvs.Count);
                                vertexUvs.Add(uv >= 0 ? uvs[uv] : Vector2.zero);
                                int normal = Reference(refs, 2, normals.Count);
                                vertexNormals.Add(normal >= 0 ? normals[normal] : Vector3.zero);
                                corners[parts[i]] = index;
                            }
                            face.Add(index);
                        }
                        for (int i = 1; i + 1 < face.Count; i++)
                        {
                            triangles.Add(face[0]);
                            triangles.Add(face[i + 1]);
                            triangles.Add(face[i]);
                        }
                        break;
                }
            }

            var mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.uv = vertexUvs.ToArray();
            mesh.triangles = triangles.ToArray();
            if (normals.Count > 0) mesh.normals = vertexNormals.ToArray();
            else mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        private static float Number(string[] parts, int index)
        {
            return index < parts.Length ? float.Parse(parts[index], CultureInfo.InvariantCulture) : 0f;
        }

        /// <summary>
        /// Turns a 1-based (or, when negative, end-relative) .obj index into a list index; -1 when
        /// the slot is empty or absent.
        /// </summary>
        private static int Reference(string[] refs, int slot, int count)
        {
            if (slot >= refs.Length || refs[slot].Length == 0) return -1;
            int value = int.Parse(refs[slot], CultureInfo.InvariantCulture);
            return value < 0 ? count + value : value - 1;
        }
    }
}

/*
 * Builds and caches full-screen grids of separate triangles, one per cell of a totalWidth by
 * totalHeight grid. The triangles are split across meshes of at most 21666 triangles each.
 * GetMeshes returns the cache while every mesh still exists and the triangle count matches;
 * otherwise Cleanup destroys the old meshes and GetMesh builds new ones. All state is static, so
 * every caller shares the same cache.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    internal class Triangles
    {
        // 21666 is probably the highest number we can pick here to make the full screen effect triangle
        // not be culled.
        private static int currentTris; // number of triangles

        private static Mesh[] meshes = null;

        /// <summary>
        /// Any null entry, including a mesh destroyed by the engine, counts as missing and forces a
        /// rebuild.
        /// </summary>
        private static bool HasMeshes()
        {
            if (meshes == null)
            {
                return false;
            }

            for (var i = 0; i < meshes.Length; i++)
            {
                if (null == meshes[i])
                {
                    return false;
                }
            }

            return true;
        }

        private static void Cleanup()
        {
            if (meshes == null)
            {
                return;
            }

            for (var i = 0; i < meshes.Length; ++i)
            {
                if (null != meshes[i])
                {
                    // Meshes are engine objects, so they are destroyed explicitly and not left to
                    // garbage collection.
                    UnityEngine.Object.DestroyImmediate(meshes[i]);
                    meshes[i] = null;
                }
            }

            meshes = null;
        }

        private static Mesh[] GetMeshes(int totalWidth, int totalHeight)
        {
            if (HasMeshes() && currentTris == totalWidth*totalHeight)
            {
                return meshes;
            }

            const int maxTrisPerBatch = 21666; // ~64k vertices
            var trisNo = totalWidth * totalHeight;
            currentTris = trisNo;
            // Example: 100x500 gives 50000 triangles, so ceil(50000/21666) = 3 meshes holding
            // 21666, 21666 and 6668 triangles.
            var totalDrawCount = Mathf.CeilToInt((1f * trisNo) / (1f * maxTrisPerBatch));

            Cleanup();
            meshes = new Mesh[totalDrawCount];

            var i = 0;
            var meshIndex = 0;
            for (i = 0; i < trisNo; i += maxTrisPerBatch)
            {
                // The last batch takes the remainder, and Clamp keeps every batch between 0 and
                // 21666 triangles.
                var tris = Mathf.FloorToInt(Mathf.Clamp(trisNo - i, 0, maxTrisPerBatch));
                meshes[meshIndex] = GetMesh(tris, i, totalWidth, totalHeight);
                ++meshIndex;
            }

            return meshes;
        }

        private static Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight)
        {
            var mesh = new Mesh();
            mesh.hideFlags = HideFlags.DontSave;

            // Vertices are not shared, so each triangle needs three. 21666*3 = 64998 stays under
            // the 65535 limit of 16-bit indices.
            var forustrumVertices = new Vector3[triCount * 3];
            var vertices = new Vector2[triCount * 3];
            var perVertexAddon = new Vector2[triCount * 3];
            var triangles = new int[triCount * 3];

            for (var i = 0; i < triCount; ++i)
            {
                var i2 = i * 3;
                var i3 = triOffset + i;

                // will be used to scale quad depending on grid size ("trail size")
                var x = Mathf.Floor(i3 % (totalWidth)) / (totalWidth);
                // Example: width 4 and global index 6 give column 2, so x = 0.5, and row 1, so y =
                // 1/totalHeight.
                var y = Mathf.Floor(i3/(totalWidth)) / (totalHeight);
                // This maps 0..1 to -1..1 clip space at z = 1. All three vertices share this
                // point, so the triangle has no area until the shader expands it.
                var v = new Vector3((x * 2) - 1, (y * 2) - 1, 1.0f);
                forustrumVertices[i2] = v;
                forustrumVertices[i2+1] = v;
                forustrumVertices[i2+2] = v;

                // build actual scaling quad
                vertices[i2] = new Vector2(0.0f, 0.0f);
                vertices[i2+1] = new Vector2(1.0f, 0.0f);
                vertices[i2+2] = new Vector2(0.0f, 1.0f);

                // uv2 carries the cell's grid coordinates to each of its vertices.
                perVertexAddon[i2] = new Vector2(x, y);
                perVertexAddon[i2+1] = new Vector2(x, y);
                perVertexAddon[i2+2] = new Vector2(x, y);

                // Indices run in order because no vertex is reused.
                triangles[i2] = i2;
                triangles[i2+1] = i2+1;
                triangles[i2+2] = i2+2;

            };

            mesh.vertices = forustrumVertices;
            mesh.triangles = triangles;
            mesh.uv = vertices;
            mesh.uv2 = perVertexAddon;

            return mesh;
        }
    }
}

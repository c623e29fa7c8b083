/*
 * Builds a bare scene holding only a destructible field and checks the mesh it makes from its
 * voxels. It also checks that one call to Explode changes that mesh.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QuarryTests
{
    [Fact]
    public void TheFaceIsBuiltFromItsVoxelsOnStartAndABlastCarvesIt()
    {
        // Registering a scene builder lets the test load a field 12 × 9 × 12 without the game's
        // scenes.
        SceneManager.Register("Quarry face", () => new GameObject("Field").AddComponent<zenvevo_destructibleField>()._editorPos = new Vector3(12, 9, 12));
        SceneManager.LoadScene("Quarry face");
        Engine.Frame();

        Mesh mesh = Object.FindObjectOfType<MeshFilter>().sharedMesh;
        Assert.NotEmpty(mesh.triangles);
        // One vertex per triangle index: no vertex is shared between triangles.
        Assert.Equal(mesh.vertices.Length, mesh.triangles.Length);
        Assert.All(mesh.vertices, v => Assert.InRange(v.y, 0f, 9f));
        // Each vertex is packed into one number and sorted, so reordered vertices alone cannot
        // pass for a change.
        float[] before = mesh.vertices.Select(v => v.x + 100 * v.y + 10000 * v.z).OrderBy(k => k).ToArray();

        Object.FindObjectOfType<zenvevo_destructibleField>().Explode(6, 8, 4, 3, 5, 0);

        Assert.NotEqual(before, mesh.vertices.Select(v => v.x + 100 * v.y + 10000 * v.z).OrderBy(k => k).ToArray());
    }
}

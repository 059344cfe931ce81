/*
 * Writes small OBJ and MTL texts to temporary files and loads them through a Model subclass whose
 * act and render do nothing and which exposes the parsed arrays. One test traces how indices,
 * normals and material colours come out. The other feeds in malformed lines and expects an
 * exception of any type.
 */
using System;
using System.IO;
using Xunit;
using schwein.scenegraph;

namespace schwein.Tests
{
    public class ModelTests
    {
        private class Mesh : Model
        {
            public Mesh(string obj, string mtl) : base(obj, mtl) { }
            public override void act(double timePassed, Transformation parentTrans) { }
            public override void render() { }
            public Punkt[] Vertices { get { return vertices; } }
            public Vektor[] Normals { get { return normals; } }
            public TexCoordinate[] TexCoords { get { return texCoords; } }
            public Face[] Faces { get { return faces; } }
            public Material[] Materials { get { return materials; } }
        }

        /// <summary>
        /// Two materials: red with every colour, a shininess and illum, and blue with only Kd.
        /// </summary>
        private const string Mtl = "# two materials\nnewmtl red\nKa 0.1 0 0\nKd 1 0 0\nKs 0.5 0.5 0.5\nKe 0 0 0.2\nNs 12.5\nillum 2\nnewmtl blue\nKd 0 0 1\n";
        /// <summary>
        /// Four corners, two texture coordinates (the second with three values), one normal of
        /// length 5, and one triangle per material, the second without texture indices.
        /// </summary>
        private const string Obj = "# a quad in two materials\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 0 0\nvn 0 0 5\ng quad\nusemtl blue\nf 1/1/1 2/2/1 3/1/1\nusemtl red\nf 1//1 3//1 4//1\n";

        private static string Write(string text, string ext)
        {
            // A fresh GUID as the name keeps each written file apart from the others.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ext);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ReadsVerticesFacesAndMaterials()
        {
            var mesh = new Mesh(Write(Obj, ".obj"), Write(Mtl, ".mtl"));
            Assert.Equal(4, mesh.Vertices.Length);
            Assert.Equal(1.0, mesh.Vertices[2].y);
            Assert.Equal(2, mesh.TexCoords.Length);
            // The normal written as 0 0 5 comes out with z 1.0.
            Assert.Equal(1.0, mesh.Normals[0].z);
            Assert.Equal(2, mesh.Faces.Length);
            // Faces refer to materials by their order in the MTL text, so blue is 1 and red is 0.
            Assert.Equal(1, mesh.Faces[0].materialIndex);
            Assert.Equal(0, mesh.Faces[1].materialIndex);
            Triangle first = mesh.Faces[0].triangles.First.Value, second = mesh.Faces[1].triangles.First.Value;
            // Indices stay as written in the file, counted from 1, and an empty texture slot such
            // as 1//1 becomes 0.
            Assert.Equal(new[] { 1, 2, 3 }, first.vertexIndizes);
            Assert.Equal(new[] { 1, 2, 1 }, first.texCoordIndizes);
            Assert.Equal(new[] { 0, 0, 0 }, second.texCoordIndizes);
            Assert.Equal(new[] { 1, 1, 1 }, second.normalIndizes);

            Material red = mesh.Materials[0];
            Assert.Equal("red", red.name);
            // Each colour gains a fourth value of 1 after the three values read.
            Assert.Equal(new[] { 0.1f, 0, 0, 1 }, red.ambientColor);
            Assert.Equal(new[] { 1f, 0, 0, 1 }, red.diffuseColor);
            Assert.Equal(new[] { 0f, 0, 0.2f, 1 }, red.emissiveColor);
            Assert.Equal(12.5f, red.shininess);
            Assert.Null(red.texture);
        }

        [Fact]
        public void RejectsMalformedFiles()
        {
            string mtl = Write(Mtl, ".mtl");
            // Each bad text fails on its own: v, vt and vn lines cut short, usemtl with no name or
            // with a name the MTL lacks, and face lines that do not fit the expected form.
            foreach (string bad in new[] { "v 1 2", "vt 1", "vn 0 1", "usemtl", "v 0 0 0\nusemtl red\nf 1/1/1 1/1/1", "v 0 0 0\nusemtl red\nf 1 1 1", "v 0 0 0\nusemtl red\nf 1/1 1/1 1/1", "usemtl green" })
                Assert.ThrowsAny<Exception>(() => new Mesh(Write(bad + "\n", ".obj"), mtl));
            // The MTL cases: a colour before any newmtl, a newmtl with no name, a colour with only
            // two values, and Ns or TexImage with no value.
            foreach (string bad in new[] { "Kd 1 1 1", "newmtl", "newmtl a\nKd 1 1", "newmtl a\nNs", "newmtl a\nTexImage" })
                Assert.ThrowsAny<Exception>(() => new Mesh(Write(Obj, ".obj"), Write(bad + "\n", ".mtl")));
        }
    }
}

/*
 * Reads an OBJ mesh and its MTL material file into the arrays that Objekt3D renders. Both are
 * cached in static dictionaries, so further models built from the same files reuse the parsed
 * arrays instead of reading the files again. The constructor loads materials first, because usemtl
 * lines are turned into indices into the materials array as they are read. Lines are split on runs
 * of spaces; lines starting with # and unknown keywords are skipped, while malformed known lines
 * throw.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Tao.DevIl;

namespace schwein.scenegraph
{
	/// <summary>
	/// Mesh and material loader for OBJ/MTL files. Meshes are cached by OBJ and MTL file name,
	/// materials by MTL file name, so later instances of the same files share their arrays.
	/// </summary>
	public abstract class Model:Objekt3D
	{
		/// <summary>
		/// Keyed by OBJ and MTL name together. The cached Model supplies its vertex, texture
		/// coordinate, normal and face arrays to later instances.
		/// </summary>
		private static SortedDictionary<String, Model> loaded = new SortedDictionary<String, Model>();
		/// <summary>
		/// Keyed by MTL file name alone; every model that uses that file shares the same array.
		/// </summary>
		private static SortedDictionary<String, Material[]> loadedMat =
			new SortedDictionary<String, Material[]>();
		
		public Model(String filename, String materialname)
		{
			//Materialname
			loadMaterials(materialname);
			
			Model m;
			// The faces' material indices belong to the MTL file, so the mesh is cached per pair.
			String key = filename + "|" + materialname;
			
			if(loaded.ContainsKey(key))
			{
				// On a cache hit the array references are shared, so changing one model's vertices
				// changes every model built from the same files.
				loaded.TryGetValue(key, out m);
				vertices = m.vertices;
				texCoords = m.texCoords;
				normals = m.normals;
				faces = m.faces;
			}
			else
			{
				Console.Write("Loading Model: "+filename+ " ... ");
				String line;
				Face face = null;
				// These local lists shadow the fields of the same names. The fields are set from
				// them only after the whole file has been read.
				LinkedList<Punkt> vertices = new LinkedList<Punkt>();
				LinkedList<TexCoordinate> texCoords = new LinkedList<TexCoordinate>();
				LinkedList<Vektor> normals = new LinkedList<Vektor>();
				LinkedList<Face> faces = new LinkedList<Face>();
			
				using(TextReader tr = new StreamReader(filename))
				while((line = tr.ReadLine()) != null)
				{
					if(!line.StartsWith("#"))
					{
						// Splits on runs of spaces only. A line with leading spaces, or an empty
						// line, yields an empty first part and so matches no keyword.
						Regex r = new Regex(" +");
						String[] parts = r.Split(line);
						if(parts[0].Equals("v")) //Syntax: "v -0.234 0.000 0.330"
						{
							if(parts.Length != 4)
								throw new Exception("illegal obj File Format");
							Punkt p =
								new Punkt(Double.Parse(parts[1], Util.ni()),
								          Double.Parse(parts[2], Util.ni()),
								          Double.Parse(parts[3], Util.ni()));
							vertices.AddLast(p);
						}
						else if(parts[0].Equals("vt")) //Syntax: "vt u v" or "vt u v w"
						{
							TexCoordinate t;
							// Two or three components are accepted, but only s and t are used when
							// drawing.
							if(parts.Length == 3)
								t =	new TexCoordinate(Double.Parse(parts[1], Util.ni()), Double.Parse(parts[2], Util.ni()));
							else if(parts.Length == 4)
								t =	new TexCoordinate(Double.Parse(parts[1], Util.ni()), Double.Parse(parts[2], Util.ni()), Double.Parse(parts[3], Util.ni()));
							else
								throw new Exception("illegal obj File Format");
							texCoords.AddLast(t);
						}
						else if(parts[0].Equals("vn")) //Syntax: "vn x y z"
						{
							if(parts.Length != 4)
								throw new Exception("illegal obj File Format");
							Vektor n =
								new Vektor(Double.Parse(parts[1], Util.ni()),
								           Double.Parse(parts[2], Util.ni()),
								           Double.Parse(parts[3], Util.ni()));
							// Normals are stored at unit length whatever length the file gives
							// them.
							n.normalize();
							normals.AddLast(n);
						}
						else if(parts[0].Equals("g")) //Syntax: "g top"
						{
							//Gruppen werden ignoriert
						}
						else if(parts[0].Equals("usemtl")) //Syntax: "usemtl Material0.002"
						{
							if(parts.Length != 2)
								throw new Exception("illegal obj File Format");
							
							//So und jetzt geht ein neues Face los :)
							face = new Face();
							faces.AddLast(face);
							// Each usemtl starts a new Face whose triangles all use that material.
							// getMaterialIndex throws if the name is not in the loaded MTL file.
							face.materialIndex = getMaterialIndex(parts[1]);
						}
						else if(parts[0].Equals("f")) //Syntax: "f 48/84/69 49/85/70 50/86/71"
						{
							// Only triangles are accepted: each f line must have exactly three
							// vertex references.
							if(parts.Length != 4)
								throw new Exception("illegal obj File Format");
							
							// Faces before the first usemtl line have no material (index -1).
							if(face == null)
							{
								face = new Face();
								faces.AddLast(face);
							}
							Triangle triangle = new Triangle();
							for(int i=1; i<4; i++)
							{
								String[] p = parts[i].Split('/');
								// Every reference needs all three slash-separated fields, so 12/4
								// or 12 alone throws. An empty field, as in 12//5, is not parsed
								// and keeps the Triangle's initial value; Objekt3D skips texture
								// and normal indices equal to 0.
								if(p.Length != 3)
									throw new Exception("illegal obj File Format");
								if(p[0].Length > 0)
									triangle.vertexIndizes[i-1] = Int32.Parse(p[0]);
								if(p[1].Length > 0)
									triangle.texCoordIndizes[i-1] = Int32.Parse(p[1]);
								if(p[2].Length > 0)
									triangle.normalIndizes[i-1] = Int32.Parse(p[2]);
							}
							face.addTriangle(triangle);
						}
					}
				}
			
				// trans_vertices and trans_normals are given matching lengths, but nothing fills
				// them here.
				this.vertices = Util.getArrayFromLinkedList<Punkt>(vertices);
				trans_vertices = new Punkt[this.vertices.Length];
				
				this.texCoords = Util.getArrayFromLinkedList<TexCoordinate>(texCoords);
				
				this.normals = Util.getArrayFromLinkedList<Vektor>(normals);
				trans_normals = new Vektor[this.normals.Length];
				
				this.faces = Util.getArrayFromLinkedList<Face>(faces);
			
				Console.WriteLine("finished");
				
				// Caches this instance itself, so later models with the same key read its arrays.
				loaded.Add(key, this);	
			}
		}
		
		/// <summary>
		/// Fills the materials field from the cache or the file. It must run before any
		/// getMaterialIndex call, since that method searches this array.
		/// </summary>
		private void loadMaterials(String filename)
		{
			if(loadedMat.ContainsKey(filename))
			{
				loadedMat.TryGetValue(filename, out materials);
			}
			else 
			{
				// This local list shadows the materials field until the array is built at the end.
				LinkedList<Material> materials = new LinkedList<Material>();
				String line;
				Material material = null;
				using(TextReader tr = new StreamReader(filename))
				while((line = tr.ReadLine()) != null)
				{
					if(!line.StartsWith("#"))
					{
						Regex regex = new Regex(" +");
						String[] parts = regex.Split(line);
						if(parts[0].Equals("newmtl")) //Syntax: "newmtl material0.001"
						{
							if(parts.Length != 2)
								throw new Exception("illegal mtl File Format");
							material = new Material();
							material.name = parts[1];
							materials.AddLast(material);
						}
						else if(parts[0].Equals("illum")) //Syntax: "illum 2"
						{
							//wird ignoriert
						}
						else if(parts[0].Equals("Kd")) //Syntax: "Kd 0.000 0.000 0.000"
						{
							// A property that comes before the first newmtl has no material to
							// apply to, so it throws.
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 4)
								throw new Exception("illegal mtl File Format");
							float r = Single.Parse(parts[1], Util.ni());
							float g = Single.Parse(parts[2], Util.ni());
							float b = Single.Parse(parts[3], Util.ni());
							// Alpha is fixed at 1 for every colour read from the file.
							material.diffuseColor = new float[] {r,g,b,1.0F};
						}
						else if(parts[0].Equals("Ka")) //Syntax: "Ka 0.000 0.000 0.000"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 4)
								throw new Exception("illegal mtl File Format");
							float r = Single.Parse(parts[1], Util.ni());
							float g = Single.Parse(parts[2], Util.ni());
							float b = Single.Parse(parts[3], Util.ni());
							material.ambientColor = new float[] {r,g,b,1.0f};
						}
						else if(parts[0].Equals("Ks")) //Syntax: "Ks 0.000 0.000 0.000"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 4)
								throw new Exception("illegal mtl File Format");
							float r = Single.Parse(parts[1], Util.ni());
							float g = Single.Parse(parts[2], Util.ni());
							float b = Single.Parse(parts[3], Util.ni());
							material.specularColor = new float[] {r,g,b,1.0f};
						}
						else if(parts[0].Equals("Ke")) //Syntax: "Ke 0.000 0.000 0.000"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 4)
								throw new Exception("illegal mtl File Format");
							float r = Single.Parse(parts[1], Util.ni());
							float g = Single.Parse(parts[2], Util.ni());
							float b = Single.Parse(parts[3], Util.ni());
							material.emissiveColor = new Single[] {r,g,b,1.0F};
						}
						else if(parts[0].Equals("Ns")) //Syntax: "Ns 0.000"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 2)
								throw new Exception("illegal mtl File Format");
							material.shininess = Single.Parse(parts[1], Util.ni());
						}
						else if(parts[0].Equals("TexImage")) //Syntax: "TexImage /texture/Wood.tga"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 2)
								throw new Exception("illegal mtl File Format");
							// The texture path must be a single part, so it cannot contain spaces.
							material.texture = Texture.load(parts[1]);
						}
						else if(parts[0].Equals("NormalMap")) //Syntax: "NormalMap /texture/Wood.tga"
						{
							if(material == null)
								throw new Exception("illegal mtl File Format");
							if(parts.Length != 2)
								throw new Exception("illegal mtl File Format");
							material.normalMap = Texture.load(parts[1]);
						}
					}
				}
				this.materials = Util.getArrayFromLinkedList<Material>(materials);
				
				loadedMat.Add(filename, this.materials);
			}
		}
		
		/// <summary>
		/// Linear search by exact name, and the first match wins. For example, two "newmtl wood"
		/// lines both resolve to the earlier one.
		/// </summary>
		private int getMaterialIndex (String materialname)
		{
			for(int i=0; i<materials.Length; i++)
				if(materials[i].name.Equals(materialname))
					return i;
			throw new Exception("material '"+materialname+"'not found");
		}
	}
}

/*
 * Base class for drawable meshes. It holds vertex, normal, texture coordinate, material and face
 * arrays and draws them in immediate mode under final_trans. Each face sets material state once,
 * either from its material or from fixed defaults when its index is -1. It then emits its
 * triangles as one filled batch or, in wireframe mode, as one line loop per triangle.
 */
using Tao.OpenGl;

namespace schwein.scenegraph
{
	public abstract class Objekt3D:Knoten
	{
		protected Punkt[] vertices;
		protected Punkt[] trans_vertices;
		
		protected Vektor[] normals;
		protected Vektor[] trans_normals;
		
		protected TexCoordinate[] texCoords;
		
		protected Material[] materials;
		protected Face[] faces;

		public Objekt3D(Punkt[] vertices,
		                Vektor[] normals,
		                TexCoordinate[] texCoords,
		                Material[] materials,
		                Face[] faces)
		{
			this.vertices=vertices;
			// The trans_ arrays get matching lengths but are not filled here.
			this.trans_vertices = new Punkt[vertices.Length];
			
			this.normals=normals;
			this.trans_normals = new Vektor[normals.Length];
			
			this.texCoords=texCoords;
			this.materials=materials;
			this.faces=faces;
		}

		/// <summary>
		/// Used by Model, which assigns the arrays itself after parsing.
		/// </summary>
		protected Objekt3D()
		{
		}
		
		public override void render() {
			Gl.glMatrixMode(Gl.GL_MODELVIEW);
      		Gl.glPushMatrix();
      		
			// final_trans is written by the subclass's act, so act must run before render for the
			// current pose to be used.
			Gl.glMultMatrixd(final_trans.toDoubleArray());
			foreach(Face f in faces) {
				if(f.materialIndex != -1) {
					// Partikelsystem.render leaves the shader program switched off, so the program
					// is switched on again before each face that has a material.
					Program.ps.reactivate();
					Material m=materials[f.materialIndex];
					// Fragment Shader aktivieren falls Texturen vorhanden
					int loc=Gl.glGetUniformLocation(Program.ps.getProgHandle(), "isTextured");
					if(m.texture != null) {
						// A texture with a negative index changes neither the texturing state nor
						// isTextured, so both keep their values from the previous face.
						if(m.texture.texIndex>=0) {
							Gl.glEnable(Gl.GL_TEXTURE_2D);
							Gl.glBindTexture(Gl.GL_TEXTURE_2D, m.texture.texIndex);
							// lowTexQual chooses nearest over linear sampling. Mipmapqual 1 uses
							// no mipmaps, 2 samples one mipmap level and 3 blends two. Any other
							// value leaves the min filter unchanged.
							if(!World.lowTexQual)
							{
								switch(World.Mipmapqual)
								{
									case 1:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_LINEAR);
										break;
									case 2:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_LINEAR_MIPMAP_NEAREST);
										break;
									case 3:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_LINEAR_MIPMAP_LINEAR);
										break;
								}
								Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MAG_FILTER,    Gl.GL_LINEAR);
							}
							else
							{
								switch(World.Mipmapqual)
								{
									case 1:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_NEAREST);
										break;
									case 2:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_NEAREST_MIPMAP_NEAREST);
										break;
									case 3:
										Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MIN_FILTER,    Gl.GL_NEAREST_MIPMAP_LINEAR);
										break;
								}
								Gl.glTexParameteri(Gl.GL_TEXTURE_2D,    Gl.GL_TEXTURE_MAG_FILTER,    Gl.GL_NEAREST);
							}
							Gl.glUniform1i(loc, 1);
						}
					} else {
						Gl.glDisable(Gl.GL_TEXTURE_2D);
						Gl.glUniform1i(loc, 0);
					}
					Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT, m.ambientColor);
   					Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, m.diffuseColor);
    				Gl.glMaterialfv (Gl.GL_FRONT_AND_BACK, Gl.GL_SPECULAR, m.specularColor);
    				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_EMISSION, m.emissiveColor);
    				Gl.glMaterialf (Gl.GL_FRONT_AND_BACK, Gl.GL_SHININESS, m.shininess);
				} else {
					//auf Standard setzen defaults
					Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT, new float[] {0.2f, 0.2f, 0.2f, 1f});
   					Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_DIFFUSE, new float[] {0.6f, 0.6f, 0.6f, 1f});
    				Gl.glMaterialfv (Gl.GL_FRONT_AND_BACK, Gl.GL_SPECULAR, new float[] {1f, 1f, 1f, 1f});
    				Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_EMISSION, new float[] {0f, 0f, 0f, 1f});
    				Gl.glMaterialf (Gl.GL_FRONT_AND_BACK, Gl.GL_SHININESS, 128f);
				}
				// In wireframe mode each triangle gets its own Begin/End pair, because one
				// GL_LINE_LOOP would join every vertex of the face into a single loop.
				if(!World.wireframe){Gl.glBegin(Gl.GL_TRIANGLES);}
				foreach(Triangle t in f.triangles) {
					if(World.wireframe){
						Gl.glBegin(Gl.GL_LINE_LOOP);
					}
					for(int i=0; i<3; i++) {
						// Index 0 means the field was empty in the file, and file indices are
						// 1-based, so 1 maps to element 0. A texture coordinate or normal set for
						// an earlier vertex stays current for later vertices that lack one.
						if(t.texCoordIndizes[i]!=0) {
							Gl.glTexCoord2d(texCoords[t.texCoordIndizes[i]-1].s, texCoords[t.texCoordIndizes[i]-1].t);
						}
						if(t.normalIndizes[i]!=0) {
							Gl.glNormal3d(normals[t.normalIndizes[i]-1].x, normals[t.normalIndizes[i]-1].y, normals[t.normalIndizes[i]-1].z);
						}
						Gl.glVertex3d(vertices[t.vertexIndizes[i]-1].x, vertices[t.vertexIndizes[i]-1].y, vertices[t.vertexIndizes[i]-1].z);
					}
					if(World.wireframe){
						Gl.glEnd();
					}
				}
				if(!World.wireframe){Gl.glEnd();}
			}
		
			Gl.glPopMatrix();
		}

	}
}

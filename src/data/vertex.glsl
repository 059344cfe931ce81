// PhongShader, vertex part: hands the eye-space position and normal on to fragment.glsl.
varying vec3 position;
varying vec3 normal;

void main()
{
    position = vec3(gl_ModelViewMatrix * gl_Vertex);
    normal = gl_NormalMatrix * gl_Normal;
    gl_TexCoord[0] = gl_MultiTexCoord0;
    gl_Position = ftransform();
}

// PhongShader, fragment part: Phong lighting per fragment over the fixed-function lights and
// material, times texture unit 0 when isTextured is 1.
uniform int isTextured;
uniform sampler2D texture0;
varying vec3 position;
varying vec3 normal;

void main()
{
    // Two-sided lighting: back faces are lit with the flipped normal.
    vec3 n = normalize(gl_FrontFacing ? normal : -normal);
    vec3 eye = normalize(-position);
    vec4 color = gl_FrontMaterial.emission + gl_LightModel.ambient * gl_FrontMaterial.ambient;

    for (int i = 0; i < 8; i++)
    {
        vec3 l = gl_LightSource[i].position.xyz;
        float attenuation = 1.0;
        if (gl_LightSource[i].position.w != 0.0)
        {
            l -= position;
            float d = length(l);
            attenuation = 1.0 / (gl_LightSource[i].constantAttenuation
                + gl_LightSource[i].linearAttenuation * d
                + gl_LightSource[i].quadraticAttenuation * d * d);
        }
        l = normalize(l);
        if (gl_LightSource[i].spotCutoff != 180.0)
        {
            float spot = dot(-l, normalize(gl_LightSource[i].spotDirection));
            attenuation *= spot < gl_LightSource[i].spotCosCutoff
                ? 0.0 : pow(spot, gl_LightSource[i].spotExponent);
        }
        float diffuse = max(dot(n, l), 0.0);
        float specular = diffuse > 0.0
            ? pow(max(dot(reflect(-l, n), eye), 0.0), gl_FrontMaterial.shininess) : 0.0;
        color += attenuation * (gl_LightSource[i].ambient * gl_FrontMaterial.ambient
            + diffuse * gl_LightSource[i].diffuse * gl_FrontMaterial.diffuse
            + specular * gl_LightSource[i].specular * gl_FrontMaterial.specular);
    }
    color.a = gl_FrontMaterial.diffuse.a;

    if (isTextured == 1)
        color *= texture2D(texture0, gl_TexCoord[0].st);
    gl_FragColor = color;
}

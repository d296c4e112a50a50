// The hue-shift pixel shader, packed as MGFX for OpenGL into HueShift.xnb by tools/make_content.py.
// SpriteBatch keeps its own vertex shader. Each texel takes the hue (and saturation) of the draw colour
// and keeps its own lightness (its brightest channel) and opacity. The draw colour's alpha is not
// opacity but a lightness variant: 127 leaves the lightness as it is, 0 halves it, 255 raises it by
// half, where lightness past full brightness goes on toward white.
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
	vec4 texel = texture2D(ps_s0, vTexCoord0.xy);
	float tintMax = max(vFrontColor.r, max(vFrontColor.g, vFrontColor.b));
	// The draw colour at full brightness: its hue and saturation alone.
	vec3 shade = tintMax > 0.0 ? vFrontColor.rgb / tintMax : vec3(1.0);
	float lightness = max(texel.r, max(texel.g, texel.b)) * (0.5 + vFrontColor.a);
	gl_FragColor = vec4(shade * min(lightness, 1.0) + (1.0 - shade) * clamp(lightness - 1.0, 0.0, 1.0), texel.a);
}

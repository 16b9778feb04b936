/// <summary>
/// Light shaft shadow map mode: Dynamic is 0, Static is 1.
/// </summary>
public enum LightShaftsShadowmapMode {
	Dynamic = 0,
	Static = 1
}

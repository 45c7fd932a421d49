// Stand-in for the visual-effect assets (ShadowProjector, DynamicFogAndMist.DynamicFog, FxPro) and the minimap
// marker (MapMarker): plain components that are enabled or not; they draw nothing.
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
}

public class FxPro : MonoBehaviour
{
}

namespace DynamicFogAndMist
{
	public class DynamicFog : MonoBehaviour
	{
	}
}

public class MapMarker : MonoBehaviour
{
	/// <summary>Whether the marker shows on the map.</summary>
	public bool isActive;

	public void hide()
	{
		isActive = false;
	}
}

// Stand-in for the four outside assets: Volumetric Fog & Mist, Cinematic Effects tonemapping, the ScreenOverlay image effect and the Elias music DemoPlayer.
using System.Collections.Generic;
using UnityEngine;

namespace VolumetricFogAndMist
{
	public class VolumetricFog : MonoBehaviour
	{
		static VolumetricFog theInstance;
		public static VolumetricFog instance
		{
			get
			{
				if (theInstance == null) theInstance = FindObjectOfType<VolumetricFog>();
				return theInstance;
			}
		}

		public bool improveTransparency;
		// World size of a fog-of-war cell on the x/z plane.
		public float fogOfWarCellSize = 4f;
		// Fog-of-war alpha of each cell cleared so far, by cell (x, z); cells never cleared are absent (full fog).
		public readonly Dictionary<KeyValuePair<int, int>, float> fogOfWarAlpha = new Dictionary<KeyValuePair<int, int>, float>();

		public void SetFogOfWarAlpha(Vector3 worldPosition, float radius, float fogNewAlpha)
		{
			int x0 = Mathf.FloorToInt((worldPosition.x - radius) / fogOfWarCellSize), x1 = Mathf.FloorToInt((worldPosition.x + radius) / fogOfWarCellSize);
			int z0 = Mathf.FloorToInt((worldPosition.z - radius) / fogOfWarCellSize), z1 = Mathf.FloorToInt((worldPosition.z + radius) / fogOfWarCellSize);
			for (int x = x0; x <= x1; x++)
				for (int z = z0; z <= z1; z++)
				{
					float dx = (x + 0.5f) * fogOfWarCellSize - worldPosition.x, dz = (z + 0.5f) * fogOfWarCellSize - worldPosition.z;
					if (dx * dx + dz * dz <= radius * radius) fogOfWarAlpha[new KeyValuePair<int, int>(x, z)] = fogNewAlpha;
				}
		}

		public void DoOnPreRender() { }
		public void DoOnRenderImage(RenderTexture source, RenderTexture destination) { }
		public void DoOnPostRender() { }
	}
}

namespace UnityStandardAssets.CinematicEffects
{
	public class TonemappingColorGrading : MonoBehaviour
	{
		public struct ColorWheelsSettings
		{
			public Color shadows, midtones, highlights;
		}

		public struct BasicsSettings
		{
			public float temperatureShift, tint, hue, saturation, vibrance, value, contrast, gain, gamma;
		}

		public struct ChannelMixerSettings
		{
			public Vector3[] channels;
		}

		public struct ColorGradingSettings
		{
			public ColorWheelsSettings colorWheels;
			public BasicsSettings basics;
			public ChannelMixerSettings channelMixer;
		}

		public ColorGradingSettings colorGrading = new ColorGradingSettings
		{
			colorWheels = new ColorWheelsSettings { shadows = Color.white, midtones = Color.white, highlights = Color.white },
			basics = new BasicsSettings { saturation = 1f, value = 1f, contrast = 1f, gain = 1f, gamma = 1f },
			channelMixer = new ChannelMixerSettings { channels = new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, 1f, 0f), new Vector3(0f, 0f, 1f) } }
		};
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenOverlay : MonoBehaviour
	{
		public float intensity = 1f;
	}
}

// The Elias music player: records what it was told to play.
public class DemoPlayer : MonoBehaviour
{
	// The action preset playing; null while silent (at start and after Silence).
	public string activePreset;

	public void Silence(int fadeTime, int a, int b, int c)
	{
		activePreset = null;
	}

	public void ActivateActionPreset(string preset, bool immediately)
	{
		activePreset = preset;
	}
}

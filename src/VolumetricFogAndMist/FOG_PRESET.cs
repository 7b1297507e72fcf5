/*
 * Fog preset names with explicit integer values that cluster in bands of ten, starting from Clear
 * at 0.
 */
namespace VolumetricFogAndMist
{
		public enum FOG_PRESET
		{
				Clear = 0,
				Mist = 10,
				WindyMist = 11,
				LowClouds = 20,
				SeaClouds = 21,
				GroundFog = 30,
				FrostedGround = 31,
				FoggyLake = 32,
				Fog = 41,
				HeavyFog = 42,
				SandStorm1 = 50,
				Smoke = 51,
				ToxicSwamp = 52,
				SandStorm2 = 53,
				WorldEdge = 200,
				/// <summary>
				/// Custom sits at 1000, far above every other value.
				/// </summary>
				Custom = 1000
		}
}

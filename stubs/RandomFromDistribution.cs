// Replacement for the RandomFromDistribution library: a normal draw, made with UnityEngine.Random.
using System;

public static class RandomFromDistribution
{
	public enum ConfidenceLevel_e { _90 }

	/// <summary>
	/// Centred between min and max, with [min, max] as its 90% interval, and kept within it.
	/// </summary>
	public static float RandomRangeNormalDistribution (float min, float max, ConfidenceLevel_e confidenceLevel)
	{
		// Box-Muller; 1.645 standard deviations hold 90% of the draws on either side.
		double u1 = 1.0 - UnityEngine.Random.Range (0f, 1f), u2 = UnityEngine.Random.Range (0f, 1f);
		double normal = Math.Sqrt (-2.0 * Math.Log (u1)) * Math.Cos (2.0 * Math.PI * u2);
		float value = (min + max) / 2f + (float)normal * (max - min) / 2f / 1.645f;
		return Math.Min (max, Math.Max (min, value));
	}
}

/*
 * A ScriptableObject asset that holds a serializable list of named lighting parameter sets: tint,
 * color mix and blend, intensity and scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneLightSet:ScriptableObject
{
	[Serializable]
	public class SceneLightDetail
	{
	    public string cfgName = string.Empty;
		public float agonyTint = 1;
		public float colorMixBlend = -0.4f;
		public Color colorMix;
		public float Intensity = 0.5f;
		public float colorScale = 1;	
	}

	public List<SceneLightDetail> _details;
}

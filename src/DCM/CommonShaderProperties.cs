using System;
using UnityEngine;

namespace DCM
{
	/// <summary>
	/// Common shader properties.
	/// </summary>
	[Serializable]
	public enum CommonShaderProperties
	{
		/// <summary>
		/// Member names equal shader property names such as _MainTex.
		/// </summary>
		_MainTex, 			// Texture
		_BumpMap, 			// Normal Map
		_Cube,	  			// Cubemap texture 
		_DecalTex,			// Decal texture used on the detail shaders
		_Detail,			// Detail texture used on the specular shaders
		_ParallaxMap,		// Height map (black indecate low spot, white High spot)
		Other,
	}

}

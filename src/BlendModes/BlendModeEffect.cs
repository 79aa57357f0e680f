/*
 * Swaps the material of the object's UI graphic, sprite, mesh or particle renderer for one chosen
 * by blend and render mode, and carries the stored texture and tint over to it. ObjectType finds
 * the component, Material reads and writes its material, and SetBlendMode ties these together. The
 * BlendMode and RenderMode setters both go through SetBlendMode. The serialized fields hold the
 * state that OnEnable reapplies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlendModes
{
	// Provides a simple interface for setting object blend modes.
	[ExecuteInEditMode]
	[AddComponentMenu("Effects/Blend Mode")]
	public class BlendModeEffect : MonoBehaviour
	{
		[SerializeField] private BlendMode _blendMode;
		[SerializeField] private RenderMode _renderMode;
		[SerializeField] private Texture2D _texture;
		[SerializeField] private Color _tintColor = Color.white;

		public BlendMode BlendMode
		{
			get
			{
				return _blendMode;
			}
			set
			{
				SetBlendMode(value, RenderMode);
			}
		}

		public RenderMode RenderMode
		{
			get
			{
				return _renderMode;
			}
			set
			{
				SetBlendMode(BlendMode, value);
			}
		}

		public Texture2D Texture
		{
			get
			{
				return _texture;
			}
			set
			{
				if (Material)
				{
					if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
					{
						Material.mainTexture = value;
					}
				}

				_texture = value;
			}
		}

		public Color TintColor
		{
			get
			{
				return _tintColor;
			}
			set
			{
				if (Material)
				{
					if (ObjectType == ObjectType.MeshDefault || ObjectType == ObjectType.ParticleDefault)
					{
						Material.color = value;
					}
				}

				_tintColor = value;
			}
		}

		public ObjectType ObjectType
		{
			get
			{
				// Text is checked before MaskableGraphic because Text is itself a MaskableGraphic
				// and would otherwise be reported as UIDefault.
				if (GetComponent<Text>())
					return ObjectType.UIDefaultFont;
				else if (GetComponent<MaskableGraphic>())
					return ObjectType.UIDefault;
				else if (GetComponent<SpriteRenderer>())
					return ObjectType.SpriteDefault;
				else if (GetComponent<MeshRenderer>())
					return ObjectType.MeshDefault;
				else if (GetComponent<ParticleSystem>())
					return ObjectType.ParticleDefault;
				else
					return ObjectType.Unknown;
			}
		}

		public Material Material
		{
			get
			{
				switch (ObjectType)
				{
					case ObjectType.UIDefault: return GetComponent<MaskableGraphic>().material;
					case ObjectType.UIDefaultFont: return GetComponent<Text>().material;
					// Renderers are read and written through sharedMaterial, which in Unity does
					// not make a per-renderer copy the way Renderer.material does.
					case ObjectType.SpriteDefault: return GetComponent<SpriteRenderer>().sharedMaterial;
					case ObjectType.MeshDefault: return GetComponent<MeshRenderer>().sharedMaterial;
					case ObjectType.ParticleDefault: return GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial;
					default: return null;
				}
			}
			set
			{
				switch (ObjectType)
				{
					case ObjectType.UIDefault: GetComponent<MaskableGraphic>().material = value; break;
					case ObjectType.UIDefaultFont: GetComponent<Text>().material = value; break;
					case ObjectType.SpriteDefault: GetComponent<SpriteRenderer>().sharedMaterial = value; break;
					case ObjectType.MeshDefault: GetComponent<MeshRenderer>().sharedMaterial = value; break;
					case ObjectType.ParticleDefault: GetComponent<ParticleSystem>().GetComponent<Renderer>().sharedMaterial = value; break;
				}
			}
		}

		// Sets the blend mode
		// - blendMode: new blend mode
		// - renderMode: optional render mode
		public void SetBlendMode(BlendMode blendMode, RenderMode renderMode = RenderMode.BuiltIn)
		{
			// With no supported component nothing changes, so the BlendMode and RenderMode setters
			// also leave their fields as they were.
			if (ObjectType == ObjectType.Unknown)
				return;

			Material = BlendMaterials.GetMaterial(ObjectType, renderMode, blendMode);
			// Assigning the stored texture and tint to themselves pushes them onto the new
			// material; for mesh and particle objects it would otherwise keep its own.
			Texture = Texture;
			TintColor = TintColor;
			_blendMode = blendMode;
			_renderMode = renderMode;
		}

		public void OnEnable()
		{
			// An existing material texture is adopted first, so SetBlendMode carries it onto the
			// blend material.
			if (Material && Material.mainTexture)
				Texture = (Texture2D)Material.mainTexture;

			SetBlendMode(BlendMode, RenderMode);
		}

		public void OnDisable()
		{
			var texture = Texture;
			// The serialized blend and render modes are left unchanged here, so the next OnEnable
			// restores the chosen mode.
			Material = BlendMaterials.GetMaterial(ObjectType, RenderMode.Grab, BlendMode.Normal);

			if (Material && texture)
				Material.mainTexture = texture;
		}
	}
}

/*
 * Swaps each configured reference atlas and font for an SD or HD variant loaded from Resources,
 * with the quality chosen once in Awake from the physical screen size and DPI. IsHD is set before
 * the pairs are initialized because every pair reads it to pick its resource names. Each AtlasPair
 * points its reference's replacement at the loaded asset. Unloading points the reference back at
 * the parent's empty placeholder and releases the texture, and reloading restores it. Callers
 * address a pair by its _name string.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AtlasReferenceMap : SingletonMonoBehaviour<AtlasReferenceMap>
{
	/// <summary>
	/// One inspector entry: a reference atlas and/or font plus the Resources paths of their SD and
	/// HD variants; a null reference makes that half be skipped throughout.
	/// </summary>
	[System.Serializable]
	public class AtlasPair
	{
		public string _name;
		
		public UIFont _fontAtlasReference;
		
		public string _fontAtlasNameSD;
		
		public string _fontAtlasNameHD;
		
		public UIAtlas _textureAtlasReference;
		
		public string _textureAtlasNameSD;
		
		public string _textureAtlasNameHD;
		
		/// <summary>
		/// The loaded assets are kept so that unload and reload act on the same objects that
		/// InitializeAtlas created.
		/// </summary>
		private UIFont _fontAtlas;
		
		private UIAtlas _textureAtlas;
		
		private AtlasReferenceMap _parent;
		
		/// <summary>
		/// True after InitializeAtlas or ReloadTexture and false after UnloadTexture, so a repeated
		/// unload or reload returns at once.
		/// </summary>
		private bool _isAtlasLoaded;
		
		public void InitializeAtlas(AtlasReferenceMap parent)
		{
			_parent = parent;
			// Only a warning: loading still goes ahead below and overwrites the existing
			// replacement.
			if(_textureAtlasReference != null && _textureAtlasReference.replacement != null
				&& _textureAtlasReference.replacement != _parent._emptyTextureAtlas)
			{
				Log.Warning(this, "Texture reference atlas {0} has a non-empty replacement atlas {1}, it should be set to {2}", _textureAtlasReference.name, _textureAtlasReference.replacement.name, _parent._emptyTextureAtlas.name);
			}
			if(_fontAtlasReference != null && _fontAtlasReference.replacement != null
				&& _fontAtlasReference.replacement != _parent._emptyFontAtlas)
			{
				Log.Warning(this, "Font reference atlas {0} has a non-empty replacement atlas {1}, it should be set to {2}", _fontAtlasReference.name, _fontAtlasReference.replacement.name, _parent._emptyFontAtlas.name);
			}
			if(_textureAtlasReference != null)
			{
				string textureAtlasName = GetTextureAtlasName();
				Log.Debug(this, "Loading texture atlas {0}", textureAtlasName);
				// If the load fails, an error is logged but the null result is still assigned as
				// the replacement.
				_textureAtlas = (UIAtlas)Resources.Load(textureAtlasName, typeof(UIAtlas));
				if(_textureAtlas == null) Log.Error(this, "Unable to load texture atlas {0}", textureAtlasName);
				_textureAtlasReference.replacement = _textureAtlas;
			}
			if(_fontAtlasReference != null)
			{
				string fontAtlasName = GetFontAtlasName();
				Log.Debug(this, "Loading font atlas {0}", fontAtlasName);
				_fontAtlas = (UIFont)Resources.Load(fontAtlasName, typeof(UIFont));
				if(_fontAtlas == null) Log.Error(this, "Unable to load font atlas {0}", fontAtlasName);
				_fontAtlasReference.replacement = _fontAtlas;
			}
			// Set even when a load failed, so a later UnloadTexture still runs.
			_isAtlasLoaded = true;
		}
		
		public void UnloadTexture()
		{
			if(!_isAtlasLoaded) return;
			Log.Debug(this, "Unloading atlas {0} - {1}", _name, GetTextureAtlasName());
			if(_textureAtlasReference != null)
			{
				// The reference is pointed at the empty placeholder before the texture is
				// released.
				_textureAtlasReference.replacement = _parent._emptyTextureAtlas;
				if(_textureAtlas != null) _textureAtlas.UnloadTexture();
			}
			if(_fontAtlasReference != null)
			{
				_fontAtlasReference.replacement = _parent._emptyFontAtlas;
				// When the pair also has a texture atlas, the font's material holds that atlas's
				// texture (ReloadTexture copies it in), so only the link is cleared; a font on its
				// own releases its own texture.
				if(_textureAtlasReference == null) _fontAtlas.UnloadTexture();
				else _fontAtlas.material.mainTexture = null;
			}
			_isAtlasLoaded = false;
		}
		
		public void ReloadTexture()
		{
			if(_isAtlasLoaded) return;
			Log.Debug(this, "Reloading atlas {0} - {1}", _name, GetTextureAtlasName());
			if(_textureAtlasReference != null)
			{
				// IsHD does not change after Awake, so this reloads the same SD or HD resource
				// that was loaded first.
				_textureAtlas.ReloadTexture(GetTextureAtlasName());
				_textureAtlasReference.replacement = _textureAtlas;
			}
			if(_fontAtlasReference != null)
			{
				if(_textureAtlasReference == null) _fontAtlas.ReloadTexture(GetFontAtlasName());
				else
				{
					// This relies on the texture atlas having been reloaded just above, which the
					// order of the two blocks ensures.
					_fontAtlas.material.mainTexture = _textureAtlas.spriteMaterial.mainTexture;
				}
				_fontAtlasReference.replacement = _fontAtlas;
			}
			_isAtlasLoaded = true;
		}
		
		private string GetTextureAtlasName()
		{
			return IsHD ? _textureAtlasNameHD : _textureAtlasNameSD;
		}
		
		private string GetFontAtlasName()
		{
			return IsHD ? _fontAtlasNameHD : _fontAtlasNameSD;
		}
	}
	
	/// <summary>
	/// Placeholder that reference atlases point at while a pair is unloaded; it is also the
	/// replacement the startup warning expects.
	/// </summary>
	public UIAtlas _emptyTextureAtlas;
	
	public UIFont _emptyFontAtlas;
	
	public AtlasPair[] _atlasPairs;
	
	public bool _debugForceHD;
	
	public bool _debugForceSD;
	
	public bool _debugInitializeNow;
	
	public bool _debugUnloadAtlases;
	
	public bool _debugAutoCleanup;
	
	/// <summary>
	/// Static and set once per Awake, so every pair of every instance shares one SD/HD choice.
	/// </summary>
	public static bool IsHD { get; private set; }
	
	protected override void Awake()
	{
		base.Awake();
		// Both thresholds must hold: a 5.5-inch screen at 320 dpi gives HD, while 5.5 inches at
		// 240 dpi or 4.7 inches at 320 dpi gives SD.
		IsHD = DisplayMetrics.GetDiagonalScreenSizeInInches(DisplayMetrics.DisplayMetricsType.Hard) >= 5f
			&& DisplayMetrics.GetScreenDPI(DisplayMetrics.DisplayMetricsType.Hard) >= 250;
		foreach(AtlasPair atlasPair in _atlasPairs) atlasPair.InitializeAtlas(this);
	}
	
	/// <summary>
	/// Only the first pair whose _name matches is affected, and an unknown name does nothing.
	/// </summary>
	public void UnloadAtlasTexture(string atlasName)
	{
		foreach(AtlasPair atlasPair in _atlasPairs)
		{
			if(atlasPair._name == atlasName)
			{
				atlasPair.UnloadTexture();
				break;
			}
		}
	}
	
	public void ReloadAtlasTexture(string atlasName)
	{
		foreach(AtlasPair atlasPair in _atlasPairs)
		{
			if(atlasPair._name == atlasName)
			{
				atlasPair.ReloadTexture();
				break;
			}
		}
	}
}

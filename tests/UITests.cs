/*
 * Tests a Vector3 tween wrapper and an atlas reference map, driven by the host's simulated clock
 * and screen. Tweens advance through Host.Run and are checked midway, after finishing and after
 * being stopped. The atlas tests set the screen size and density first, so the map chooses HD or
 * SD sets when it is added, then unload and reload atlases by pair name.
 */
using Stubs;
using UnityEngine;
using Xunit;

public class UITests : HostTest
{
	[Fact]
	public void Vector3TweenWrapperTweensValueAndClearsItselfOnCompletion()
	{
		var wrapper = new Vector3TweenWrapper();
		int updates = 0, completions = 0;
		// With linear easing over 1 second toward x = 10, half the duration should give x = 5.
		wrapper.StartNewTween(1f, new Vector3(10, 0, 0), GoEaseType.Linear, null, 7, () => updates++, () => completions++);
		Assert.Equal(7, wrapper.TweenId);

		Host.Run(0.5f);
		Assert.Equal(5f, wrapper.Value.x, 3);
		Assert.Equal(wrapper.Value.x, wrapper.ValueDelta.x, 5);
		// Half a second of host time is expected to produce at least 20 update callbacks.
		Assert.True(updates >= 20);

		// 0.5 + 0.6 seconds passes the 1-second duration, so the tween completes.
		Host.Run(0.6f);
		Assert.Equal(1, completions);
		Assert.False(wrapper.IsTweenRunning);
		// On completion the id falls back to int.MinValue and the value and delta return to zero.
		Assert.Equal(int.MinValue, wrapper.TweenId);
		Assert.Equal(Vector3.zero, wrapper.Value);
		Assert.Equal(Vector3.zero, wrapper.ValueDelta);

		wrapper.StartNewTween(1f, new Vector3(0, 4, 0), null, null, 3, null, () => completions++);
		Host.Run(0.5f);
		// A stopped tween never fires its completion callback, so the count stays at 1.
		wrapper.StopTween();
		Host.Run(1f);
		Assert.Equal(1, completions);
		Assert.Equal(Vector3.zero, wrapper.Value);
	}

	/// <summary>
	/// Pair "Game" has texture and font references; pair "Fonts" has only a font that uses the same
	/// names. The out parameters return the "Game" references.
	/// </summary>
	private static AtlasReferenceMap Atlases(out UIAtlas textureReference, out UIFont fontReference)
	{
		UIAtlas texture = textureReference = new GameObject("AtlasReference").AddComponent<UIAtlas>();
		UIFont font = fontReference = new GameObject("FontReference").AddComponent<UIFont>();
		return Scene.Add<AtlasReferenceMap>("Atlases", map => map._atlasPairs = new[] { new AtlasReferenceMap.AtlasPair {
			_name = "Game", _textureAtlasReference = texture, _textureAtlasNameSD = "AtlasGame_SD", _textureAtlasNameHD = "AtlasGame_HD",
			_fontAtlasReference = font, _fontAtlasNameSD = "FontGame_SD", _fontAtlasNameHD = "FontGame_HD" }, new AtlasReferenceMap.AtlasPair {
			_name = "Fonts", _fontAtlasReference = new GameObject("FontOnlyReference").AddComponent<UIFont>(), _fontAtlasNameSD = "FontGame_SD", _fontAtlasNameHD = "FontGame_HD" } });
	}

	[Fact]
	public void AtlasReferencesGetTheHDSetOnLargeDenseScreensAndUnloadAndReload()
	{
		// At 400 dpi this screen is expected to select the HD set.
		Host.SetScreen(1920, 1080, 400);
		AtlasReferenceMap map = Atlases(out UIAtlas texture, out UIFont font);
		Assert.True(AtlasReferenceMap.IsHD);
		UIAtlas hdAtlas = texture.replacement;
		UIFont hdFont = font.replacement;
		Assert.Equal("AtlasGame_HD", hdAtlas.name);
		Assert.Equal("FontGame_HD", hdFont.name);

		// An unknown pair name leaves the references untouched.
		map.UnloadAtlasTexture("Unknown");
		Assert.Same(hdAtlas, texture.replacement);

		map.UnloadAtlasTexture("Game");
		Assert.Same(map._emptyTextureAtlas, texture.replacement);
		Assert.Same(map._emptyFontAtlas, font.replacement);
		Assert.Null(hdAtlas.spriteMaterial.mainTexture);
		Assert.Null(hdFont.material.mainTexture);

		map.ReloadAtlasTexture("Game");
		Assert.Same(hdAtlas, texture.replacement);
		Assert.Same(hdFont, font.replacement);
		Assert.NotNull(hdAtlas.spriteMaterial.mainTexture);
		// After a reload the atlas and the font share one main texture.
		Assert.Same(hdAtlas.spriteMaterial.mainTexture, hdFont.material.mainTexture);

		UIFont fontOnly = map._atlasPairs[1]._fontAtlasReference;
		map.UnloadAtlasTexture("Fonts");
		Assert.Same(map._emptyFontAtlas, fontOnly.replacement);
		map.ReloadAtlasTexture("Fonts");
		// The font-only pair gets the same HD font object as "Game", because both use the same
		// font names.
		Assert.Same(hdFont, fontOnly.replacement);
		Assert.NotNull(hdFont.material.mainTexture);
	}

	[Fact]
	public void AtlasReferencesGetTheSDSetOnSmallOrSparseScreens()
	{
		Host.SetScreen(1920, 1080, 200);
		Atlases(out UIAtlas texture, out UIFont font);
		Assert.False(AtlasReferenceMap.IsHD);
		Assert.Equal("AtlasGame_SD", texture.replacement.name);
		Assert.Equal("FontGame_SD", font.replacement.name);
	}
}

/*
 * Checks three display helpers: how a Layer turns its group into a value, how a DesignGenerator
 * places a copy of its asset under itself, and how a ViewportScaler changes its camera's rect.
 */
using DRAVATRO.Window;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DisplayTests
    {
        public DisplayTests()
        {
            SceneBuilder.NewScene();
        }

        [Fact]
        public void LayerValue_IsTheGroupsBaseValue_OrItsOwnForCustom()
        {
            // A non-custom group gives its base value, 65 for Popup, and ignores m_Value.
            Assert.Equal(65, new Layer { m_Group = Layer.Group.Popup, m_Value = 7 }.Value);
            // For Custom, m_Value is used as it stands.
            Assert.Equal(7, new Layer { m_Group = Layer.Group.Custom, m_Value = 7 }.Value);
        }

        [Fact]
        public void DesignGenerator_PutsACopyOfItsAssetUnderItself_WithTheAssetsName()
        {
            GameObject asset = Engine.NewAsset("Storefront");
            DesignGenerator generator = SceneBuilder.NewObject<DesignGenerator>("Generator");
            Engine.Set(generator, "m_EditorAsset", asset);

            generator.gameObject.SetActive(true);

            Assert.Equal("Storefront", generator.Value.name);
            Assert.Same(generator.transform, generator.Value.transform.parent);
        }

        [Fact]
        public void ViewportScaler_ScalesItsCamerasViewportByItsRatios()
        {
            Camera viewportCamera = new GameObject("Camera").AddComponent<Camera>();
            viewportCamera.rect = new Rect(0f, 0.1f, 0.5f, 0.8f);
            viewportCamera.gameObject.AddComponent<ViewportScaler>();

            // After one frame the 0.5 width is unchanged and the 0.8 height becomes 0.72.
            Engine.Step(0.05f);

            Assert.Equal(0.5f, viewportCamera.rect.width);
            Assert.Equal(0.72f, viewportCamera.rect.height, 4);
        }
    }
}

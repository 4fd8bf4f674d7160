/*
 * Each test adds one game component to a new GameObject, the way a scene or prefab would place it,
 * and then drives it only through the Host. Time passes through Host.Step and Host.Run, and input
 * arrives through Host.Drag, Host.Click and Host.MouseDown. Each test then checks what the
 * component leaves behind: transforms, images, Spine track entries, saved wear ids, or whether
 * objects still exist. Any world point used as input is first turned into a screen point by S,
 * because the drag and raycast calls take screen coordinates.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The components no screen of the code names, each placed as a scene or prefab would.</summary>
public class ComponentTests : GameTest
{
    /// <summary>A level object that loads its pet, as a CharacterController subclass would.</summary>
    class PetHolder : CharacterController
    {
        /// <summary>
        /// Forwards to loadPet so the test can choose the level number passed in.
        /// </summary>
        public void Load(int level) { loadPet(level); }
    }

    /// <summary>Reads the scale while a finger drags across the object.</summary>
    class ScaleProbe : MonoBehaviour, IDragHandler
    {
        public Vector3 seen;
        /// <summary>
        /// Overwritten on every drag event, so after a drag it holds the scale seen at the last
        /// drag event before release.
        /// </summary>
        public void OnDrag(PointerEventData eventData) { seen = transform.localScale; }
    }

    /// <summary>
    /// Uses the main camera, so results depend on the camera the test setup provides.
    /// </summary>
    static Vector2 S(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Track 0 is the only track these tests read, both for the animation name and for the Loop
    /// flag.
    /// </summary>
    static TrackEntry Current(GameObject go)
    {
        return go.GetComponent<SkeletonAnimation>().state.GetCurrent(0);
    }

    [Fact]
    public void CharacterControllerLoadsThePetWhichWearsTheSavedItemsAndSavesNewOnes()
    {
        // The wear is saved before the pet exists, so the pet must read hat 3 and decoration 19
        // from GameData when it loads.
        GameData.setWear(CharacterConfigs.WearType.Hat, 3);
        GameData.setWear(CharacterConfigs.WearType.Decoration, 19);
        // The three atlases are registered under the resource paths the pet loads its wear from.
        Host.AddResource("hats/hat_Atlas", new AtlasAsset());
        Host.AddResource("clothes/cloth_Atlas", new AtlasAsset());
        Host.AddResource("decoretions/decoration_Atlas", new AtlasAsset());
        var prefab = Prefab("common_character");
        prefab.AddComponent<SkeletonAnimation>();
        prefab.AddComponent<Character>();
        var holder = new GameObject("pets").AddComponent<PetHolder>();
        // Level 6 gives no pet, while level 0 below does; the pet is expected to be parented under
        // the holder.
        holder.Load(6);
        Assert.False(holder.isPetLoaded);
        holder.Load(0);
        var pet = holder.character;
        Assert.Equal(holder.transform, pet.transform.parent);
        pet.IsShowWear = true;
        Host.Step();
        var skeleton = pet.GetComponent<SkeletonAnimation>().skeleton;
        Assert.Equal("default", Current(pet.gameObject).Animation.name);
        // Saved hat 3 must show in slot hat_1 and decoration 19 in slot decoration_3, both
        // visible. No clothes were saved, so cloth_1 stays hidden.
        Assert.Equal("hat_3", ((RegionAttachment)skeleton.FindSlot("hat_1").Attachment).Path);
        Assert.Equal("decoration_19", ((RegionAttachment)skeleton.FindSlot("decoration_3").Attachment).Path);
        Assert.True(skeleton.FindSlot("hat_1").Visible && skeleton.FindSlot("decoration_3").Visible);
        Assert.False(skeleton.FindSlot("decoration_2").Visible || skeleton.FindSlot("cloth_1").Visible);

        // Dressing and undressing write through to GameData: clothes become id 5 and the removed
        // hat becomes 0.
        pet.dressUp(CharacterConfigs.WearType.Clothes, 5);
        pet.getOff(CharacterConfigs.WearType.Hat);
        Assert.Equal(5, GameData.getWearId(CharacterConfigs.WearType.Clothes));
        Assert.Equal(0, GameData.getWearId(CharacterConfigs.WearType.Hat));
        Assert.True(skeleton.FindSlot("cloth_1").Visible && !skeleton.FindSlot("hat_1").Visible);

        var ended = new List<string>();
        pet.OnAnimationEnd += ended.Add;
        // Happy plays once without looping and Walk is queued after it. After 1.1 s the end event
        // must have fired exactly once, with "happy", and walk must be current.
        pet.changeAnimation(CharacterConfigs.Happy, false, CharacterConfigs.Walk);
        Host.Run(1.1f);
        Assert.Equal(new[] { "happy" }, ended);
        Assert.Equal("walk", Current(pet.gameObject).Animation.name);
    }

    [Fact]
    public void AdapterScreenKeepsTheFirstInstanceAcrossSceneLoads()
    {
        // The Next scene's build adds a second AdapterScreen on an object named "copy".
        Host.AddScene("Next", () => new GameObject("copy").AddComponent<AdapterScreen>());
        var first = new GameObject("adapter").AddComponent<AdapterScreen>();
        Assert.True(AdapterScreen.IsInited());
        SceneManager.LoadSceneAsync("Next");
        // The load runs at the start of the next frame, so 0.1 s is enough for it to finish.
        Host.Run(0.1f);
        Assert.Equal("Next", Host.SceneName);
        Assert.True(first != null);
        // The first instance survives the load while the copy is gone, and Instance still points
        // at the first.
        Assert.Null(GameObject.Find("copy"));
        Assert.Same(first, AdapterScreen.Instance);
    }

    [Fact]
    public void BlockLayerShowsItsPrefabAndIsRemovedAfterTheDelay()
    {
        Prefab("BlockLayer").AddComponent<BlockLayer>();
        BlockLayer.Show();
        Host.Step();
        var layer = Object.FindObjectOfType<BlockLayer>();
        Assert.NotNull(layer);
        // With a 0.5 s delay, the layer must still exist at 0.4 s and must be destroyed by 0.6 s.
        BlockLayer.Remove(0.5f);
        Host.Run(0.4f);
        Assert.True(layer != null);
        Host.Run(0.2f);
        Assert.True(layer == null);
    }

    [Fact]
    public void UIMaskBlocksTouchesOnlyWhileMaskingIsOn()
    {
        var go = new GameObject("mask");
        var image = go.AddComponent<Image>();
        go.AddComponent<UIMask>();
        // After the first frame the mask lets touches through until showUIMask(true) turns
        // raycastTarget on.
        Host.Step();
        Assert.False(image.raycastTarget);
        UIMask.showUIMask(true);
        Assert.True(image.raycastTarget);
        // Once the object is inactive, showUIMask(false) no longer reaches it, so raycastTarget
        // stays true.
        go.SetActive(false);
        UIMask.showUIMask(false);
        Assert.True(image.raycastTarget);
    }

    [Fact]
    public void JoyStickFollowsTheDragWithinItsRadiusAndSpringsBack()
    {
        var go = new GameObject("stick");
        go.AddComponent<RectTransform>();
        go.AddComponent<Image>();
        var stick = go.AddComponent<JoyStick>();
        var turns = new List<JoyStick.STJoystickEnum>();
        var places = new List<Vector3>();
        // Each direction change also records where the knob was at that moment.
        stick.OnDirectionChange += d => { turns.Add(d); places.Add(go.transform.position); };
        Host.Step();
        // The drag goes 3 units right in 10 steps. The second-to-last change is D_RIGHT with the
        // knob 1 unit from the origin, so movement is clamped to a radius of 1. The release then
        // reports DEFAULT.
        Host.Drag(go, S(Vector3.zero), S(new Vector3(3f, 0.1f, 0)), 10);
        Assert.Equal(JoyStick.STJoystickEnum.D_RIGHT, turns[turns.Count - 2]);
        Assert.Equal(1f, places[places.Count - 2].magnitude, 2);
        Assert.Equal(JoyStick.STJoystickEnum.DEFAULT, turns[turns.Count - 1]);
        Host.Run(0.3f);
        Assert.Equal(Vector3.zero, go.transform.position);

        // stopped by code mid-drag: the drag still ends, the knob goes home and the next drag works
        stick.OnDirectionChange += d => stick.canDrag = false;
        // The new handler stops dragging at the first direction change. After 0.3 s the knob must
        // still be back at the origin with its image raycastable again.
        Host.Drag(go, S(Vector3.zero), S(new Vector3(3f, 0.1f, 0)), 10);
        Host.Run(0.3f);
        Assert.Equal(Vector3.zero, go.transform.position);
        Assert.True(go.GetComponent<Image>().raycastTarget);
    }

    [Fact]
    public void UIEffectShowsWithItsShowEase()
    {
        var effect = new GameObject("effect").AddComponent<UIEffect>();
        // With autoShow off, nothing moves until show() is called. The linear ease makes the
        // position at 0.25 s predictable: x is about -0.5, to one decimal.
        effect.autoShow = false;
        effect.appearDirection = UIEffect.AppearDirection.Left;
        effect.easeShow = DG.Tweening.Ease.Linear;
        Host.Step();
        effect.show();
        Host.Run(0.25f);
        Assert.Equal(-0.5f, effect.transform.position.x, 1);
    }

    [Fact]
    public void StepCollectShowsOneStepAtATimeAndComesBackFromPastTheEnd()
    {
        var root = new GameObject("steps");
        var steps = new[] { Child(root, "a"), Child(root, "b"), Child(root, "c") };
        steps[0].SetActive(false);
        steps[2].SetActive(false);
        var collect = root.AddComponent<StepCollect>();
        collect.steps = steps;
        // Only "b" starts active, so the start index is read from the visible step: 1.
        Host.Step();
        Assert.Equal(1, collect.stepIndex);
        // Moving from 1 to 2 reaches the last step, so IsOver is true and only "c" shows.
        collect.NextStep();
        Assert.True(collect.IsOver());
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(steps, s => s.activeSelf));
        // Without recycling, stepping past the end and then back leaves "c" showing again.
        collect.NextStep();
        collect.PrevStep();
        Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(steps, s => s.activeSelf));
        // With isRecycle set, NextStep from the last step wraps to the first, so only "a" shows.
        collect.isRecycle = true;
        collect.NextStep();
        Assert.Equal(new[] { true, false, false }, System.Array.ConvertAll(steps, s => s.activeSelf));
    }

    [Fact]
    public void ProgressBarFillsOrSlidesItsImageWithinZeroToOne()
    {
        var bar = new GameObject("bar").AddComponent<ProgressBar>();
        bar.bar = new GameObject("fill").AddComponent<Image>();
        bar.bar.rectTransform.sizeDelta = new Vector2(200, 20);
        bar.progressType = ProgressBar.Type.Fill;
        // Fill mode turns the image into a horizontally filled image with fillAmount equal to
        // progress.
        bar.progress = 0.3f;
        Assert.Equal(Image.Type.Filled, bar.bar.type);
        Assert.Equal(Image.FillMethod.Horizontal, bar.bar.fillMethod);
        Assert.Equal(0.3f, bar.bar.fillAmount, 3);
        bar.progressType = ProgressBar.Type.Mask;
        // Mask mode slides the image instead: x = (progress - 1) * width, so (0.25 - 1) * 200 =
        // -150.
        bar.progress = 0.25f;
        Assert.Equal(-150f, bar.bar.rectTransform.anchoredPosition.x, 3);
        // Progress 2 is clamped to 1, which gives (1 - 1) * 200 = 0.
        bar.progress = 2f;
        Assert.Equal(1f, bar.progress);
        Assert.Equal(0f, bar.bar.rectTransform.anchoredPosition.x, 3);
    }

    [Fact]
    public void NextPageToolLoadsItsPageOnceHoweverOftenTapped()
    {
        AddLoader();
        int loads = 0;
        Host.AddScene("Level2", () => loads++);
        var go = new GameObject("next");
        // The object stays inactive while its fields are set, so the tool only starts after they
        // are filled.
        go.SetActive(false);
        var tool = go.AddComponent<NextPageTool>();
        tool.nextPageName = "Level2";
        tool.tool_default_Image = Child(go, "image").AddComponent<Image>();
        go.SetActive(true);
        Host.Step();
        // Two taps in a row; the build action counts how often Level2 is loaded.
        Host.Click(go);
        Host.Click(go);
        // Waits until Level2 is loaded and the SceneLoading2 object is gone. The extra 2 s would
        // reveal a late second load.
        RunUntil(() => Host.SceneName == "Level2" && Object.FindObjectOfType<SceneLoading2>() == null);
        Host.Run(2f);
        Assert.Equal(1, loads);
    }

    [Fact]
    public void AutoDestroyWaitsItsDelayFromTheLastResetAndHalfTheParticleDuration()
    {
        var plain = new GameObject("fx").AddComponent<AutoDestroy>();
        plain.delay = 1f;
        var sparks = new GameObject("sparks");
        var particles = sparks.AddComponent<ParticleSystem>();
        sparks.AddComponent<AutoDestroy>().delay = 1f;
        Host.Run(0.5f);
        // Reset at 0.5 s restarts the 1 s delay, so plain is due at 1.5 s rather than 1.0 s.
        plain.Reset();
        Host.Run(0.7f);
        // At 1.2 s plain's delay has run 0.7 s and both objects still exist, yet the particle
        // system is already stopped.
        Assert.True(plain != null && sparks != null);
        Assert.True(particles.isStopped);
        Host.Run(0.4f);
        // At 1.6 s, 1.1 s after the reset, both objects must be destroyed.
        Assert.True(plain == null && sparks == null);
    }

    [Fact]
    public void ParticleAutoDestructionGoesWhenAllItsParticlesStop()
    {
        var fx = new GameObject("fx");
        Child(fx, "sparks").AddComponent<ParticleSystem>();
        fx.AddComponent<ParticleAutoDestruction>();
        var empty = new GameObject("empty");
        empty.AddComponent<ParticleAutoDestruction>();
        Host.Run(0.5f);
        // With no particle system, the object is gone by 0.5 s, while fx waits for its child's
        // particles to stop.
        Assert.True(empty == null && fx != null);
        Host.Run(0.6f);
        Assert.True(fx == null);
    }

    [Fact]
    public void IgnorePointLetsRaycastsThrough()
    {
        ICanvasRaycastFilter filter = new GameObject("hint").AddComponent<IgnorePoint>();
        // The filter refuses the hit even at the object's own centre, so raycasts pass through to
        // what lies below.
        Assert.False(filter.IsRaycastLocationValid(S(Vector3.zero), Camera.main));
    }

    [Fact]
    public void UITouchScaleGrowsWhilePressedAndReturnsToBaseScale()
    {
        var button = new GameObject("button");
        button.AddComponent<UITouchScale>().baseScale = new Vector3(2, 2, 2);
        var probe = button.AddComponent<ScaleProbe>();
        Host.Step();
        // Thirty drag steps keep the button pressed long enough for the press scale to settle. The
        // probe sees 2.2, which is the base scale 2 times 1.1.
        Host.Drag(button, S(Vector3.zero), S(new Vector3(0.1f, 0, 0)), 30);
        Assert.Equal(2.2f, probe.seen.x, 3);
        Host.Run(0.3f);
        // After release and 0.3 s the scale is back to baseScale, not to the default one.
        Assert.Equal(new Vector3(2, 2, 2), button.transform.localScale);
    }

    [Fact]
    public void ClothStarPulsesForeverAfterItsDelay()
    {
        var star = new GameObject("star").AddComponent<ClothStar>();
        star.delay = 1f;
        Host.Run(0.9f);
        // Nothing shows before the 1 s delay: the scale is still zero at 0.9 s.
        Assert.Equal(Vector3.zero, star.transform.localScale);
        Host.Run(0.6f);
        // The scale is near full at 1.5 s and 2.5 s and near zero at 2.0 s, about one pulse per
        // second.
        Assert.True(star.transform.localScale.x > 0.9f);
        Host.Run(0.5f);
        Assert.True(star.transform.localScale.x < 0.1f);
        Host.Run(0.5f);
        Assert.True(star.transform.localScale.x > 0.9f);
    }

    [Fact]
    public void SpeakerAndLightLoopTheirAnimationAndNoneHides()
    {
        var placed = new Dictionary<SpeakerAndLight.AnimationType, GameObject>();
        // Places one object for every AnimationType value, so an added value is covered
        // automatically.
        foreach (SpeakerAndLight.AnimationType type in System.Enum.GetValues(typeof(SpeakerAndLight.AnimationType)))
        {
            placed[type] = new GameObject(type.ToString());
            placed[type].AddComponent<SkeletonAnimation>();
            placed[type].AddComponent<SpeakerAndLight>().animationType = type;
        }
        Host.Step();
        Assert.False(placed[SpeakerAndLight.AnimationType.None].activeSelf);
        Assert.Equal("SoundBox", Current(placed[SpeakerAndLight.AnimationType.Speaker]).Animation.name);
        Assert.Equal("light", Current(placed[SpeakerAndLight.AnimationType.Light]).Animation.name);
        Assert.True(Current(placed[SpeakerAndLight.AnimationType.Light]).Loop);
    }

    [Fact]
    public void MapCloudCrossesTheScreenRightToLeftEveryThirteenSeconds()
    {
        var cloud = new GameObject("cloud");
        cloud.transform.position = new Vector3(0, 0, 5);
        cloud.AddComponent<MapCloud>();
        // The cloud starts 1 unit past the screen's right edge and finishes 1.2 units past its
        // left edge.
        var right = Native2dScreenUtil.GetScreenTopRight().x + 1f;
        var left = Native2dScreenUtil.GetScreenTopLeft().x - 1.2f;
        // At 1.1 s the cloud is within 0.5 of the right start, at a height between 0 and 3, and
        // keeps its z of 5.
        Host.Run(1.1f);
        var p = cloud.transform.position;
        Assert.InRange(p.x, right - 0.5f, right);
        Assert.InRange(p.y, 0f, 3f);
        Assert.Equal(5f, p.z);
        // At 13.6 s it sits exactly at the left bound. Half a second later it has started again
        // near the right.
        Host.Run(12.5f);
        Assert.Equal(left, cloud.transform.position.x, 3);
        Host.Run(0.5f);
        Assert.InRange(cloud.transform.position.x, right - 0.8f, right);
    }

    [Fact]
    public void MapAnimationPlaysItsClickOnceATapThenLoopsTheDefault()
    {
        var deco = new GameObject("deco");
        deco.AddComponent<BoxCollider2D>();
        deco.AddComponent<SkeletonAnimation>();
        deco.AddComponent<MapAnimation>();
        Host.Step();
        Assert.Equal("default", Current(deco).Animation.name);
        // The tap goes through the BoxCollider2D and switches track 0 to the non-looping click.
        Host.MouseDown(deco);
        var click = Current(deco);
        Assert.Equal("click", click.Animation.name);
        Host.Run(0.5f);
        // A tap while click is playing keeps the same TrackEntry, so the animation is not
        // restarted.
        Host.MouseDown(deco);
        Assert.Same(click, Current(deco));
        // By 1.1 s the click has ended and looping default is back. A new tap then plays click
        // again.
        Host.Run(0.6f);
        Assert.Equal("default", Current(deco).Animation.name);
        Assert.True(Current(deco).Loop);
        Host.MouseDown(deco);
        Assert.Equal("click", Current(deco).Animation.name);
    }
}

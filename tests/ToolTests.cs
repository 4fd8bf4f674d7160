/*
 * Drags each generic tool onto its targets as a player would and checks what the tool does to
 * them, including sounds, hidden or faded sprites, painted canvases and opened views. Tool builds
 * the tool object named tool1, and for trigger tools a zone of sprite targets with unit colliders.
 * Each finished tool reports its name through the event_tool_done event, which the done list
 * collects per test. DragTo and Host.Drag move the tool in screen space; Coverage and Playing read
 * back the painted pixels and the sounds that are playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The generic tools no level controller names, each dragged onto its target as a
/// player would.
/// </summary>
public class ToolTests : GameTest, IDisposable
{
    /// <summary>
    /// Collects tool names from event_tool_done for the current test only.
    /// </summary>
    readonly List<string> done = new List<string>();

    public ToolTests()
    {
        Messenger.AddListener<string>("event_tool_done", done.Add);
    }

    void IDisposable.Dispose()
    {
        // Delegates compare by target and method, so this removes the listener the constructor
        // added, and later tests no longer write into this list.
        Messenger.RemoveListener<string>("event_tool_done", done.Add);
        Dispose();
    }

    /// <summary>
    /// Host.Drag works in screen points, so world positions go through the main camera.
    /// </summary>
    static Vector2 S(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>A drag of the tool from where it rests to a world point, then its way home.</summary>
    static void DragTo(BaseTool tool, Vector3 to, int steps)
    {
        Host.Drag(tool.gameObject, S(tool.transform.position), S(to), steps);
        Host.Run(0.5f);
    }

    /// <summary>A tool at a world point whose targets are sprites with unit box colliders.</summary>
    static T Tool<T>(Vector3 at, params Vector3[] targets) where T : BaseTool
    {
        // Every tool is named tool1, which is the name expected in done. Only collision-trigger
        // tools get targets: one child t0, t1 and so on per point, each with a sprite and a box
        // collider.
        var tool = new GameObject("tool1").AddComponent<T>();
        tool.transform.position = at;
        var trigger = tool as CollisionTriggerTool;
        if (trigger != null)
        {
            var zone = new GameObject("zone");
            for (int i = 0; i < targets.Length; i++)
            {
                var t = Child(zone, "t" + i);
                t.transform.position = targets[i];
                t.AddComponent<SpriteRenderer>();
                t.AddComponent<BoxCollider2D>();
            }
            trigger.collidersContainer = zone.transform;
        }
        var tip = Child(tool.gameObject, "tip");
        // The tip child gives the drag component the point used for hit tests.
        tool.drag.triggerPos = tip.transform;
        return tool;
    }

    static bool Playing(string path)
    {
        // Resources.Load returns the loaded asset, so a playing source is matched by clip
        // identity.
        return Array.Exists(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip == Resources.Load<AudioClip>(path));
    }

    static Texture2D Solid(int size, Color c)
    {
        var t = new Texture2D(size, size, TextureFormat.ARGB32, false);
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++) t.SetPixel(x, y, c);
        t.Apply();
        return t;
    }

    /// <summary>Share of the canvas's pixels that are painted (alpha over half).</summary>
    static float Coverage(RenderTexturePainter p)
    {
        RenderTexture rt = p.renderTexture;
        var t = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        // ReadPixels copies from the active render texture, so it is made active for the copy and
        // reset afterwards. For example, 2000 painted pixels on a 200 by 200 canvas give 0.05.
        RenderTexture.active = rt;
        t.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        RenderTexture.active = null;
        int n = 0;
        for (int y = 0; y < t.height; y++)
            for (int x = 0; x < t.width; x++)
                if (t.GetPixel(x, y).a > 0.5f) n++;
        return (float)n / (t.width * t.height);
    }

    static RenderTexturePainter Canvas(string name, int size)
    {
        var p = new GameObject(name).AddComponent<RenderTexturePainter>();
        // Auto-init is off and the size is fixed, so the canvas starts uninitialised at size by
        // size pixels; this is why ResetStatus can be checked through isInited.
        p.isAutoInit = false;
        p.useSourceTexSize = false;
        p.canvasWidth = size;
        p.canvasHeight = size;
        return p;
    }

    [Fact]
    public void MaskToolFindsItsTargetHidesTheMaskAndFinishesAfterKeepTime()
    {
        var tool = Tool<MaskTool>(new Vector3(-2, 0, 0), Vector3.zero);
        var mask = new GameObject("mask");
        mask.SetActive(false);
        mask.AddComponent<SpriteRenderer>();
        tool.skeleton = mask.AddComponent<CharacterSkeleton>();
        tool.keepTime = 1f;
        tool.findTargetSoundPath = "Sounds/found";
        // One frame lets the tool's Start run before any drag.
        Host.Step();

        // Reaching the target hides the mask at once, but the tool does not finish until keepTime
        // has passed.
        Host.Drag(tool.gameObject, S(tool.transform.position), S(Vector3.zero), 20);
        Assert.False(mask.activeSelf);
        Assert.Empty(done);
        // found again by a second drag before keepTime is out: still one finish
        Host.Run(0.5f);
        Host.Drag(tool.gameObject, S(tool.transform.position), S(Vector3.zero), 10);
        Host.Run(1f);
        Assert.Equal(new[] { "tool1" }, done);
        Assert.True(Playing("Sounds/found"));
        // After finishing, the tool has played the found sound and is back at its start. Another
        // second adds no second finish.
        Assert.Equal(new Vector3(-2, 0, 0), tool.transform.position);
        Host.Run(1f);
        Assert.Single(done);
    }

    [Fact]
    public void StayToolPlaysItsDoneSoundOnlyWhenHeldLongEnough()
    {
        var tool = Tool<StayTool>(new Vector3(-1, 0, 0), Vector3.zero);
        tool.stayTime = 0.3f;
        tool.toolInSoundPath = "Sounds/buzz";
        tool.toolDoneSoundPath = "Sounds/ding";
        Host.Step();

        // passes over the target in a few frames: the hum starts and stops, no done sound
        DragTo(tool, new Vector3(1, 0, 0), 6);
        Assert.False(Playing("Sounds/buzz") || Playing("Sounds/ding"));

        // rests on it for about half a second
        Host.Drag(tool.gameObject, S(tool.transform.position), S(Vector3.zero), 60);
        Assert.True(Playing("Sounds/ding"));
        Assert.False(Playing("Sounds/buzz"));
    }

    [Fact]
    public void ShaveToolShavesEveryHairAndThenFinishes()
    {
        var tool = Tool<ShaveTool>(new Vector3(-1, 0, 0), Vector3.zero, new Vector3(0, 2, 0));
        var cut = Sprite.Create(Solid(4, Color.black), new Rect(0, 0, 4, 4), Vector2.zero);
        tool.nostrilsSprite = new[] { cut };
        tool.stayTime = 0.2f;
        Transform zone = tool.collidersContainer;
        Host.Step();

        // Shaving the first target removes it from the zone and leaves a clone that shows the cut
        // sprite. The tool finishes only when the zone is empty.
        DragTo(tool, Vector3.zero, 60);
        Assert.Equal(1, zone.childCount);
        Assert.Empty(done);
        Assert.Equal(cut, GameObject.Find("t0(Clone)").GetComponent<SpriteRenderer>().sprite);
        DragTo(tool, new Vector3(0, 2, 0), 60);
        Assert.Equal(0, zone.childCount);
        Assert.Equal(new[] { "tool1" }, done);
    }

    [Fact]
    public void AnimationToolPlaysItsAnimationOnTheTargetThenGoesHomeFinished()
    {
        var tool = Tool<AnimationTool>(new Vector3(-1, 0, 0), Vector3.zero);
        var anim = new GameObject("brushing");
        anim.SetActive(false);
        var skel = anim.AddComponent<Spine.Unity.SkeletonAnimation>();
        // The animation starts away from the target with its fix point one unit to the right.
        // After the drop the fix point sits at the target's origin, so the animation has been
        // moved to line up with the target.
        anim.transform.position = new Vector3(3, 3, 0);
        tool.animationTrans = anim.transform;
        tool.animFixPosition = Child(anim, "fix").transform;
        tool.animFixPosition.localPosition = new Vector3(1, 0, 0);
        tool.animationName = "brush";
        tool.stayTime = 0.2f;
        Host.Step();

        Host.Drag(tool.gameObject, S(tool.transform.position), S(new Vector3(0.2f, 0, 0)), 60);
        Assert.Equal("brush", skel.state.GetCurrent(0).Animation.Name);
        Assert.Equal(Vector3.zero, tool.animFixPosition.position);
        // The animation object is inactive again after the tool finishes, and the tool then goes
        // home.
        Assert.False(anim.activeSelf);
        Assert.Equal(new[] { "tool1" }, done);
        Host.Run(0.5f);
        Assert.Equal(new Vector3(-1, 0, 0), tool.transform.position);
    }

    [Fact]
    public void SpriteRubFadeToolFadesTheSpriteAwayAndFinishes()
    {
        var tool = Tool<SpriteRubFadeTool>(new Vector3(-1, 0, 0), Vector3.zero);
        tool.rubCount = 10;
        var spot = tool.collidersContainer.GetChild(0);
        Host.Step();

        // Ten steps against rubCount 10 only partly fade the spot. Forty more steps fade it fully,
        // turn off its collider and finish the tool.
        DragTo(tool, Vector3.zero, 10);
        float alpha = spot.GetComponent<SpriteRenderer>().color.a;
        Assert.True(alpha > 0f && alpha < 1f, "alpha " + alpha);
        DragTo(tool, Vector3.zero, 40);
        Assert.Equal(0f, spot.GetComponent<SpriteRenderer>().color.a);
        Assert.False(spot.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(new[] { "tool1" }, done);
    }

    [Fact]
    public void RubCleanToolFoamsThenRubsTheDirtAway()
    {
        var tool = Tool<RubCleanTool>(new Vector3(-1, 0, 0), Vector3.zero);
        tool.hoverCount = 5;
        var dirt = tool.collidersContainer.GetChild(0);
        dirt.gameObject.AddComponent<RubCounter>();
        var sprite = dirt.GetComponent<SpriteRenderer>();
        // The dirt starts invisible. The first rubs make it opaque as foam, with three rubs
        // counted by its RubCounter.
        sprite.color = new Color(1, 1, 1, 0);
        Host.Step();

        DragTo(tool, Vector3.zero, 7);
        Assert.Equal(1f, sprite.color.a);
        Assert.Equal(3, dirt.GetComponent<RubCounter>().rubCount);
        Assert.Empty(done);
        // Further rubbing fades the dirt to 0 and shrinks it to 0.6 scale before the tool
        // finishes.
        DragTo(tool, Vector3.zero, 60);
        Assert.Equal(0f, sprite.color.a);
        Assert.Equal(0.6f, dirt.localScale.x, 3);
        Assert.Equal(new[] { "tool1" }, done);
    }

    [Fact]
    public void ScribbleToolPaintsItsSourceScribbleCleanToolErasesIt()
    {
        var canvas = Canvas("canvas", 200);
        var pen = Tool<ScribbleTool>(new Vector3(-1, 0, 0));
        pen.painterCanvas = canvas;
        pen.sourceTex = Solid(50, new Color(1, 0, 0));
        pen.penTex = Solid(20, Color.white);
        var sponge = Tool<ScribbleCleanTool>(new Vector3(-1, 0, 0));
        sponge.painterCanvas = new[] { canvas };
        sponge.penTex = Solid(40, Color.white);
        Host.Step();

        // The pen copies its red source into the canvas, so the centre pixel reads as opaque red.
        DragTo(pen, new Vector3(1, 0, 0), 20);
        float painted = Coverage(canvas);
        Assert.True(painted > 0.05f, "painted " + painted);
        var tex = new Texture2D(200, 200, TextureFormat.ARGB32, false);
        RenderTexture.active = canvas.renderTexture;
        tex.ReadPixels(new Rect(0, 0, 200, 200), 0, 0);
        Assert.True(tex.GetPixel(100, 100).r > 0.9f && tex.GetPixel(100, 100).a > 0.9f);

        DragTo(sponge, new Vector3(1, 0, 0), 20);
        // The sponge must remove most of the paint, leaving under 30% of what was painted.
        Assert.True(Coverage(canvas) < painted * 0.3f, "left " + Coverage(canvas));

        // Resetting the pen puts the canvas back to uninitialised.
        pen.ResetStatus();
        Host.Run(1f);
        Assert.False(canvas.isInited);
    }

    [Fact]
    public void MakeupToolPaintsThroughATempCanvasMakeupCleanToolWipesIt()
    {
        var face = new GameObject("face").AddComponent<RenderTexturePainter>();
        face.isAutoInit = false;
        // Makeup paint goes through a temporary canvas named temp paint canvas. Each drag must
        // delete it again, leaving only the face painted.
        face.paintType = RenderTexturePainter.PaintType.Makeup;
        var brush = Tool<MakeupTool>(new Vector3(-0.4f, 0, 0));
        brush.painterCanvas = face;
        brush.sourceTex = Solid(100, new Color(0, 0, 1));
        brush.penTex = Solid(10, Color.white);
        var wipe = Tool<MakeupCleanTool>(new Vector3(-0.4f, 0, 0));
        wipe.painterCanvas = new[] { face };
        wipe.penTex = Solid(30, Color.white);
        Host.Step();

        DragTo(brush, new Vector3(0.4f, 0, 0), 20);
        float painted = Coverage(face);
        Assert.True(painted > 0.01f, "painted " + painted);
        Assert.Null(GameObject.Find("temp paint canvas"));

        DragTo(wipe, new Vector3(0.4f, 0, 0), 20);
        Assert.True(Coverage(face) < painted * 0.3f, "left " + Coverage(face));
        Assert.True(face.gameObject.activeSelf);
        Assert.Null(GameObject.Find("temp paint canvas"));
    }

    /// <summary>
    /// A pop view that always reports success, so the tool's finish after closing can be tested.
    /// </summary>
    class DonePopView : ToolPopView
    {
        public override bool isSuccess() { return true; }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PopViewToolOpensItsViewOnTheTargetAndFinishesOnlyIfTheViewClosesWithSuccess(bool success)
    {
        // The close child gets a collider and a HidePopView pointing at the view, so a mouse down
        // on it closes the view.
        var tool = Tool<PopViewTool>(new Vector3(-1, 0, 0), Vector3.zero);
        var go = new GameObject("view");
        var view = success ? go.AddComponent<DonePopView>() : go.AddComponent<ToolPopView>();
        var close = Child(go, "close");
        close.AddComponent<BoxCollider2D>();
        close.AddComponent<HidePopView>().popView = view;
        tool.popView = view;
        Host.Step();

        Host.Drag(tool.gameObject, S(tool.transform.position), S(Vector3.zero), 10);
        Host.Run(0.5f);
        // Reaching the target shows the view at full scale and hides the tool.
        Assert.True(view.isShow);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Assert.False(tool.gameObject.activeSelf);

        Host.MouseDown(close);
        Host.Run(0.5f);
        Assert.False(view.isShow);
        Assert.True(tool.gameObject.activeSelf);
        Assert.Equal(new Vector3(-1, 0, 0), tool.transform.position);
        // Closing brings the tool back to its start. It finishes only when the view reports
        // success.
        Assert.Equal(success ? new[] { "tool1" } : new string[0], done);
    }
}

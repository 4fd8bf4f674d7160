using UnityEngine;
using Spine;
using Spine.Unity;

/// <summary>
/// Spine helpers: playing an animation on track 0, and swapping a slot's image for a region of an
/// atlas.
/// </summary>
public static class SpineUtil
{
    /// <summary>
    /// Plays animationName on track 0. The bools are (loop, resetPose): loop repeats the clip,
    /// resetPose first puts the skeleton back to its setup pose and clears every track, as the
    /// project does by hand elsewhere (SetToSetupPose, ClearTracks, SetAnimation). Read from the
    /// callers: idle and hold clips (standby, catch, stand on floor) pass loop = true, one-shot
    /// actions (throw, fly, drop, land) false, and the reset() paths pass resetPose = true.
    /// </summary>
    public static void setAnimation(SkeletonAnimation anim, string animationName, bool loop, bool resetPose)
    {
        if (resetPose)
        {
            anim.skeleton.SetToSetupPose();
            anim.state.ClearTracks();
        }
        anim.state.SetAnimation(0, animationName, loop);
    }

    /// <summary>
    /// Loads the AtlasAsset from Resources (such as "clothes/cloth_Atlas"), then changes the
    /// attachment as the overload below does. A missing atlas leaves the slot as it is.
    /// </summary>
    public static void changeAttachment(Skeleton skeleton, string slotName, string attachmentName, string atlasAssetResourcePath, string regionName)
    {
        AtlasAsset atlasAsset = Resources.Load<AtlasAsset>(atlasAssetResourcePath);
        if (atlasAsset == null)
            return;

        changeAttachment(skeleton, slotName, attachmentName, atlasAsset, regionName);
    }

    /// <summary>
    /// Builds a region attachment named attachmentName from the atlas region regionName and sets
    /// it on the slot. The new image keeps its own size and takes the place, rotation and scale of
    /// the slot's current region attachment, so a piece of clothing replaces the old one where it
    /// sat. The atlas page
    /// material is used as it is now, so a texture swapped into it beforehand shows.
    /// A missing slot or region leaves the slot as it is.
    /// </summary>
    public static void changeAttachment(Skeleton skeleton, string slotName, string attachmentName, AtlasAsset atlasAsset, string regionName)
    {
        Slot slot = skeleton.FindSlot(slotName);
        if (slot == null)
            return;

        AtlasRegion region = atlasAsset.GetAtlas().FindRegion(regionName);
        if (region == null)
            return;

        RegionAttachment attachment = new RegionAttachment(attachmentName);
        attachment.RendererObject = region;
        attachment.Path = regionName;
        attachment.SetUVs(region.u, region.v, region.u2, region.v2, region.rotate);
        attachment.RegionOffsetX = region.offsetX;
        attachment.RegionOffsetY = region.offsetY;
        attachment.RegionWidth = region.width;
        attachment.RegionHeight = region.height;
        attachment.RegionOriginalWidth = region.originalWidth;
        attachment.RegionOriginalHeight = region.originalHeight;
        attachment.Width = region.originalWidth;
        attachment.Height = region.originalHeight;

        RegionAttachment old = slot.Attachment as RegionAttachment;
        if (old != null)
        {
            attachment.X = old.X;
            attachment.Y = old.Y;
            attachment.Rotation = old.Rotation;
            attachment.ScaleX = old.ScaleX;
            attachment.ScaleY = old.ScaleY;
        }

        attachment.UpdateOffset();
        slot.Attachment = attachment;
    }
}

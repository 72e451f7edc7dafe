/*
 * Draws the bounty snapshot in a screen-space overlay with a tinted panel and one text label. Show
 * is called repeatedly. It hides the overlay for missing, disabled or inactive snapshots. On first
 * need it builds the canvas, retrying at most once per second, and afterwards only writes label
 * and layout values that changed. Dispose destroys the canvas and resets the retry timer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Nightmare.REPO.Bounty;

/// <summary>Render-only UI owned by the client for the current host snapshot. The Tax Haul font avoids an AssetBundle dependency; raycasts remain disabled and no game state is modified.</summary>
internal sealed class BountyHud : System.IDisposable
{
    private GameObject? canvas;
    private TextMeshProUGUI? label;
    private RectTransform? panel;
    private float nextCreate;

    internal void Show(BountySnapshot? snapshot, bool enabled, float scale, float top, int rows)
    {
        // States 0 and 3 hide the overlay, like a null snapshot or the display being turned off.
        if (!enabled || snapshot == null || snapshot.State is 0 or 3)
        {
            if (canvas) canvas!.SetActive(false);
            return;
        }
        if (!canvas)
        {
            // Creation is retried at most once per unscaled second, so a missing font is not
            // searched for every frame.
            if (Time.unscaledTime < nextCreate) return;
            nextCreate = Time.unscaledTime + 1f;
            var haul = GameObject.Find("Tax Haul");
            var source = haul ? haul!.GetComponent<TMP_Text>() : null;
            // The font is taken from the game's existing text object when one is found. Otherwise
            // the TextMeshPro default is used, and if that is also missing nothing is built.
            var font = source != null && source ? source!.font : TMP_Settings.defaultFontAsset;
            if (!font) return;
            canvas = new GameObject("NM Bounty HUD", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            var c = canvas!.GetComponent<Canvas>(); c.renderMode = RenderMode.ScreenSpaceOverlay; c.sortingOrder = 79;
            var scaler = canvas!.GetComponent<CanvasScaler>(); scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize; scaler.referenceResolution = new Vector2(1920f, 1080f); scaler.matchWidthOrHeight = .5f;
            var bg = new GameObject("Bounty Hintergrund", typeof(RectTransform), typeof(Image)); bg.transform.SetParent(canvas.transform, false);
            var image = bg.GetComponent<Image>(); image.color = new Color(.025f, .035f, .045f, .78f); image.raycastTarget = false;
            panel = bg.GetComponent<RectTransform>(); panel!.anchorMin = panel.anchorMax = panel.pivot = new Vector2(.5f, 1f);
            var textObject = new GameObject("Bounty Text", typeof(RectTransform)); textObject.transform.SetParent(bg.transform, false);
            label = textObject.AddComponent<TextMeshProUGUI>(); label!.font = font; label.richText = false; label.raycastTarget = false; label.alignment = TextAlignmentOptions.Top; label.textWrappingMode = TextWrappingModes.NoWrap; label.overflowMode = TextOverflowModes.Ellipsis; label.color = new Color(1f, .85f, .35f);
            var rect = label.rectTransform; rect.anchorMin = Vector2.zero; rect.anchorMax = Vector2.one; rect.offsetMin = new Vector2(14f, 10f); rect.offsetMax = new Vector2(-14f, -10f);
        }
        // This uses Unity's null check, so it also stops when the objects have been destroyed
        // externally.
        if (!canvas || !label || !panel) return;
        canvas!.SetActive(true);
        var text = snapshot.Text(rows);
        // Text and font size are assigned only when they differ, so TextMeshPro does not rebuild
        // an unchanged mesh.
        if (label!.text != text) label.text = text;
        var size = 22f * scale; if (!Mathf.Approximately(label.fontSize, size)) label.fontSize = size;
        var lines = text.Split('\n').Length;
        // Height is 29 units per line plus 20 padding, multiplied by scale. For example, 5 lines
        // at scale 1 give a 560 by 165 panel, shifted down by top from the top centre.
        var width = 560f * scale; var height = (lines * 29 + 20) * scale; var position = new Vector2(0f, -top);
        if (panel!.sizeDelta != new Vector2(width, height)) panel.sizeDelta = new Vector2(width, height);
        if (panel.anchoredPosition != position) panel.anchoredPosition = position;
    }
    /// <summary>
    /// Resetting nextCreate lets a later Show rebuild the overlay immediately.
    /// </summary>
    public void Dispose() { if (canvas) UnityEngine.Object.Destroy(canvas); canvas = null; label = null; panel = null; nextCreate = 0f; }
}

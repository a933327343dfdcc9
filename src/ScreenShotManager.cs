/*
 * Captures a centered block of the screen with a UI canvas hidden, scales it so its longer side
 * has a given pixel count, optionally frames it with a nine-slice border sprite and blends in a
 * logo at one of nine anchors, then shows it on a UI Image and writes it as PNG.
 * CreateImagesForShare starts the capture through SaveTumb, which runs SaveFrame as a coroutine.
 * The saving and makingScreenShoot flags stay true from the start of SaveFrame until the file is
 * written. The captured texture is kept in a field and destroyed on the next capture. The logo is
 * scaled from that texture's size once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using System;

/**
 * Class creating screen shot from game.
 * Automatically fit the aspect ratio of shot image for
 *  device aspect ratio and screen resolutions.
 * Resize texture to max resolution value.
 * */
public class ScreenShotManager : MonoBehaviour
{

    /// <summary>
    /// Anchor for the logo in the finished texture. Rows are measured from y = 0 at the bottom, as
    /// Unity texture coordinates run.
    /// </summary>
    public enum PositionOfLogo { UpperLeft, Upper, UpperRight, MiddleLeft, Center, MiddleRight, BottomLeft, Bottom, BottomRight }

    public Image imageForShare;
    public Canvas canvasForDisable;


    /// <summary>
    /// Latest capture, resized and decorated. It backs the sprite put on the target Image, and the
    /// next capture destroys it before making a new one.
    /// </summary>
    public Texture2D texture;

    /// <summary>
    /// Logo length as a fraction of the captured texture: of its width for a logo wider than tall,
    /// else of its height.
    /// </summary>
    [Range(0.01f, 1)]
    public float sizeOfLogo = 0.1f;

    public Sprite paspartuSprite;
    /// <summary>
    /// Public flag that stays true from the start of SaveFrame until the PNG is written and the
    /// canvas is shown again.
    /// </summary>
    public bool makingScreenShoot = false;
    /// <summary>
    /// Set and cleared together with makingScreenShoot; CreateImagesForShareCorutine polls it once
    /// a frame.
    /// </summary>
    bool saving = false;

    public Sprite logoSprite;
    public PositionOfLogo logoPosition;
    /// <summary>
    /// Logo pixels cut from the sprite's atlas and scaled. Built on the first logo pass and reused
    /// by every later one, so its size follows the first capture's texture.
    /// </summary>
    Texture2D tmpLogoTex;

    public void CreateImagesForShare()
    {
        // The capture starts only when IsFinished returns true; otherwise the call does nothing.
        if (SC.tutorialManager.IsFinished())
            StartCoroutine(CreateImagesForShareCorutine());
    }
    IEnumerator CreateImagesForShareCorutine()
    {
        // A fixed file name, so each share capture overwrites the previous file.
        string path = Application.persistentDataPath + "/screenImage.png";


        // Passing the screen size as the aspect gives delta 1 in SaveFrame, so the whole screen is
        // read, and 1024 becomes the longer side after scaling.
        SaveTumb(path, Screen.width, Screen.height, 1024, imageForShare, false, true);

        // StartCoroutine runs SaveFrame synchronously up to its first yield, and saving is set
        // before that. So this loop sees true on its first check and waits until the capture ends.
        while (saving)
        {
            yield return new WaitForEndOfFrame();
        }

    }
    /// <summary>
    /// While disable is true the canvas is inactive, so its UI is not in the pixels read
    /// afterwards.
    /// </summary>
    public void DisableUI(bool disable, bool showPaspartu)
    {
        canvasForDisable.gameObject.SetActive(!disable);
    }




    public void SaveTumb(string path, float apectX, float aspectY, int maxResolution, Image setToImage, bool showPaspartu, bool applyLogo)
    {
        StartCoroutine(SaveFrame(path, apectX, aspectY, maxResolution, setToImage, showPaspartu, applyLogo));
    }
    IEnumerator SaveFrame(string path, float aspectX, float aspectY, int maxResolurion, Image setToImage,bool showPaspartu,  bool applyLogo)
    {
        saving = true;
        makingScreenShoot = true;
        float delta;
        if (Screen.width > Screen.height)
        {
            if (aspectX > aspectY)
            {
                // The capture is fitted to the shorter screen side. Example: 1920x1080 with aspect
                // 1920:1080 gives delta 1080/1080 = 1, so the block is the whole 1920 x 1080.
                delta = Screen.height / aspectY;
            }
            else
            {
                delta = Screen.height / aspectY;
            }
        }
        else
        {

            // Portrait and square screens fit to the width. Example: 1080x1920 asked for 1:1 gives
            // delta 1080 / 1 = 1080, a 1080x1080 block.
            if (aspectX > aspectY)
            {
                delta = Screen.width / aspectX;
            }
            else
            {
                delta = Screen.width / aspectX;
            }
        }

        float width = delta * aspectX;
        float height = delta * aspectY;




        // Unity's Destroy takes effect after the current frame, so by the sprite swap several
        // yields later the old sprite's texture compares as null.
        if (texture != null)
            Destroy(texture);

        // The canvas is hidden and one frame ends before reading, so the read frame is rendered
        // without that UI.
        DisableUI(true, showPaspartu);
        yield return new WaitForEndOfFrame();
        texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false);

        // ReadPixels reads the frame just rendered, which is why it follows WaitForEndOfFrame. The
        // rect is centered: a 1080x1080 block on a 1920x1080 screen starts at x = (1920 - 1080) /
        // 2 = 420, y = 0.
        texture.ReadPixels(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), 0, 0);
        texture.Apply(false);
        yield return null;

        // The longer aspect side gets maxResolurion pixels and the other side is scaled and
        // rounded. Aspect 1920:1080 with 1024 gives round(1024 * 0.5625) = 576, a 1024x576 target;
        // portrait 1080:1920 gives 576x1024.
        if (aspectX > aspectY)
        {
            int otherScale = Mathf.RoundToInt(maxResolurion * (aspectY / aspectX));
            TextureScale.Bilinear(texture, maxResolurion, otherScale);
        }
        else
        {
            int otherScale = Mathf.RoundToInt(maxResolurion * (aspectX / aspectY));
            TextureScale.Bilinear(texture, otherScale, maxResolurion);
        }

        // The frame is drawn before the logo, so a logo in a corner is blended over the frame.
        if (paspartuSprite != null)
        {
            ApplyPaspartuOnTexture(paspartuSprite, texture);
        }
        // systemMemorySize is in megabytes. Devices under 1500 MB with a screen wider than 2000
        // pixels skip the logo pass.
        if (SystemInfo.systemMemorySize < 1500 && Screen.width > 2000)
        {
            applyLogo = false;
        }
        if (applyLogo)
        {
            // The cached logo is built only here, after the capture exists, because
            // InitializeTmpLogoTex scales it from the size of texture.
            if (logoSprite != null && tmpLogoTex == null)
            {
                InitializeTmpLogoTex(logoSprite);
            }
            if (logoSprite != null)
            {
                ApplyLogoToTexture(texture);
            }
        }
        // Uploads the SetPixel changes from the frame and logo passes, so the sprite shown on the
        // Image includes them.
        texture.Apply();

        yield return null;

        GC.Collect();

        if (setToImage != null && texture != null)
        {

            Rect rec = new Rect(0, 0, texture.width, texture.height);
            // Pivot (0, 0) puts the sprite's origin at its bottom-left corner; the rect covers the
            // whole texture.
            Sprite sprite = Sprite.Create(texture, rec, new Vector2(0, 0));
            // The previous capture's sprite lost its texture above and is freed with it.
            if (setToImage.sprite != null && setToImage.sprite.texture == null)
                Destroy(setToImage.sprite);
            setToImage.sprite = sprite;
        }

        // EncodeToPNG keeps the RGBA32 alpha, including the alpha changed by the frame pass.
        byte[] bytes = texture.EncodeToPNG();
        File.WriteAllBytes(path, bytes);
        yield return new WaitForEndOfFrame();
        // The UI returns one frame after the write, and only then do the flags clear.
        DisableUI(false, showPaspartu);
        makingScreenShoot = false;
        saving = false;
    }


    /// <summary>
    /// Needs tmpLogoTex to be built first. Example for Center: a 1024x576 texture with a 102x51
    /// logo gives moveX = 512 - 51 + xx = 461 + xx and moveY = 288 - 25 + yy = 263 + yy, because
    /// the halves use integer division.
    /// </summary>
    void ApplyLogoToTexture(Texture2D t)
    {
        Color c;
        int moveX = 0;
        int moveY = 0;
        for (int xx = 0; xx < tmpLogoTex.width; xx++)
        {

            for (int yy = 0; yy < tmpLogoTex.height; yy++)
            {
                c = tmpLogoTex.GetPixel(xx, yy);

                switch (logoPosition)
                {
                    case PositionOfLogo.BottomLeft:
                        moveX = (xx);
                        moveY = (yy);
                        break;

                    case PositionOfLogo.Bottom:
                        moveX = (t.width / 2 - tmpLogoTex.width / 2 + xx);
                        moveY = (yy);
                        break;
                    case PositionOfLogo.BottomRight:
                        moveX = (t.width - tmpLogoTex.width + xx);
                        moveY = (yy);
                        break;
                    case PositionOfLogo.MiddleLeft:
                        moveX = (xx);
                        moveY = (t.height / 2 - tmpLogoTex.height / 2 + yy);
                        break;
                    case PositionOfLogo.Center:
                        moveX = (t.width / 2 - tmpLogoTex.width / 2 + xx);
                        moveY = (t.height / 2 - tmpLogoTex.height / 2 + yy);
                        break;
                    case PositionOfLogo.MiddleRight:
                        moveX = (t.width - tmpLogoTex.width + xx);
                        moveY = (t.height / 2 - tmpLogoTex.height / 2 + yy);
                        break;
                    case PositionOfLogo.UpperLeft:
                        moveX = (xx);
                        moveY = (t.height - tmpLogoTex.height + yy);
                        break;

                    case PositionOfLogo.Upper:
                        moveX = (t.width / 2 - tmpLogoTex.width / 2 + xx);
                        moveY = (t.height - tmpLogoTex.height + yy);
                        break;
                    case PositionOfLogo.UpperRight:
                        moveX = (t.width - tmpLogoTex.width + xx);
                        moveY = (t.height - tmpLogoTex.height + yy);
                        break;
                }
                // Color.Lerp weighted by the logo alpha: alpha 1 replaces the pixel and alpha 0
                // keeps it. Alpha 0.25 gives 75% background and 25% logo in every channel, alpha
                // included. SaveFrame calls Apply afterwards.
                t.SetPixel((moveX), (moveY), Color.Lerp(t.GetPixel((moveX), (moveY)), c, c.a));

            }
        }
    }

    /// <summary>
    /// Copies the sprite's rect out of its atlas texture into a new RGBA32 texture, then scales it
    /// from the capture's size. GetPixel on the atlas requires that texture to be readable.
    /// </summary>
    void InitializeTmpLogoTex(Sprite s)
    {
        Debug.Log("InitializeTmpLogoTex");

        int rectX = (int)s.rect.x;
        int rectY = (int)s.rect.y;
        int rectWidth = (int)s.rect.width;
        int rectHeight = (int)s.rect.height;

        int i = 0;
        int j = 0;

        tmpLogoTex = new Texture2D(rectWidth, rectHeight, TextureFormat.RGBA32, false);
        // i and j count from 0 while x and y walk the atlas rect, so the copy starts at the new
        // texture's origin.
        for (int x = rectX; x < rectX + rectWidth; x++)
        {
            for (int y = rectY; y < rectY + rectHeight; y++)
            {

                Color c = s.texture.GetPixel(x, y);
                tmpLogoTex.SetPixel(i, j, c);
                j++;
            }
            i++;
            j = 0;
        }

        // The longer logo side gets sizeOfLogo of the matching capture side. Example: a 200x100
        // logo on a 1024-wide texture at 0.1 gives floor(102.4) = 102 and round(102 * 0.5) = 51, a
        // 102x51 target.
        if (rectWidth > rectHeight)
        {
            int maxResolution = Mathf.FloorToInt(texture.width * sizeOfLogo);
            Debug.Log("maxResolution " + maxResolution);
            int otherScale = Mathf.RoundToInt(maxResolution * ((float)rectHeight / (float)rectWidth));
            TextureScale.Bilinear(tmpLogoTex, maxResolution, otherScale);
        }
        else
        {
            int maxResolution = Mathf.FloorToInt(texture.height * sizeOfLogo);
            Debug.Log("maxResolution " + maxResolution);

            int otherScale = Mathf.RoundToInt(maxResolution * ((float)rectWidth / (float)rectHeight));
            TextureScale.Bilinear(tmpLogoTex, otherScale, maxResolution);
        }

    }

    //Trim the edge to get an alpha layer

    void TrimTexture(int borderLeft, int borderRight, int borderTop, int borderBottom, Texture2D t)
    {
        //Set the alpha to 0 to disable the border of the picture

        for (int x = 0; x < t.width; x++)
        {
            for (int y = 0; y < t.height; y++)
            {
                Color color = t.GetPixel(x, y);
                // Only pixels within half a border width of an edge get alpha 0. With width 1024
                // and left and right borders of 40, columns 0 to 19 and 1005 to 1023 are cleared,
                // and every other pixel is written back unchanged.
                if (x < borderLeft / 2)
                {
                    color.a = 0.0f;
                }
                if (x > t.width - borderRight / 2)
                {
                    color.a = 0.0f;
                }
                if (y < borderBottom / 2)
                {
                    color.a = 0.0f;
                }
                if (y > t.height - borderTop / 2)
                {
                    color.a = 0.0f;
                }
                t.SetPixel(x, y, color);
            }
        }

    }

    /// <summary>
    /// Draws the sprite as a nine-slice frame on t. Its four corner blocks are blended at t's
    /// corners at native size, and one sampled row or column is repeated along each edge between
    /// them. Sprite.border holds left, bottom, right and top in x, y, z and w.
    /// </summary>
    void ApplyPaspartuOnTexture(Sprite s, Texture2D t)
    {
        //Set the alpha to 0 to disable the border of the picture
        int borderLeft = (int)s.border.x;
        int borderRight = (int)s.border.z;
        int borderTop = (int)s.border.w;
        int borderBottom = (int)s.border.y;

        // Clears the outer half of each border band before the frame is blended over it.
        TrimTexture(borderLeft, borderRight, borderTop, borderBottom, t);

        int rectX = (int)s.rect.x;
        int rectY = (int)s.rect.y;
        int rectWidth = (int)s.rect.width;
        int rectHeight = (int)s.rect.height;
        int i = 0;
        int j = 0;
        //Brush transforms
        //From left

        for (int x = rectX; x < rectX + borderLeft; x++)
        {
            // Bottom-left corner block, placed at t's origin. i and j restart at 0 for each block.
            for (int y = rectY; y < rectY + borderBottom; y++)
            {
                Color c = s.texture.GetPixel(x, y);
                t.SetPixel((i), (j), Color.Lerp(t.GetPixel(i, j), c, c.a));
                j++;
            }
            i++;
            j = 0;
        }
        //From right 

        i = 0;
        j = 0;

        // Right-side blocks start borderRight pixels from t's right edge: a 1024-wide texture with
        // borderRight 40 starts at x = 984.
        int startPointX = t.width - borderRight;
        for (int x = (rectX + rectWidth - borderRight); x < rectX + rectWidth; x++)
        {
            for (int y = rectY; y < rectY + borderBottom; y++)
            {
                Color c = s.texture.GetPixel(x, y);
                t.SetPixel((startPointX + i), (j), Color.Lerp(t.GetPixel((startPointX + i), (j)), c, c.a));

                j++;
            }
            i++;
            j = 0;
        }
        //LeftTop corner
        i = 0;
        j = 0;

        // Top blocks start borderTop pixels below t's top: a 576-high texture with borderTop 30
        // starts at y = 546.
        int startPointY = t.height - borderTop;

        for (int x = rectX; x < (rectX + borderLeft); x++)
        {
            for (int y = rectY + rectHeight - borderTop; y < rectY + rectHeight; y++)
            {
                Color c = s.texture.GetPixel(x, y);
                t.SetPixel(i, (startPointY + j), Color.Lerp(t.GetPixel(i, (startPointY + j)), c, c.a));
                j++;
            }

            i++;
            j = 0;
        }

        // Top-right corner block, using both start points.
        i = 0;
        j = 0;


        for (int x = rectX + rectWidth - borderRight; x < (rectX + rectWidth); x++)
        {
            for (int y = rectY + rectHeight - borderTop; y < rectY + rectHeight; y++)
            {
                Color c = s.texture.GetPixel(x, y);
                t.SetPixel((startPointX + i), (startPointY + j), Color.Lerp(t.GetPixel((startPointX + i), (startPointY + j)), c, c.a));
                j++;
            }

            i++;
            j = 0;
        }

        //Left
        System.Collections.Generic.List<Color> colors = new System.Collections.Generic.List<Color>();

        // Left edge: the sprite row at y = rectY + borderBottom - 1, the top row of the
        // bottom-left corner, supplies one colour per border column.
        for (int x = rectX; x < rectX + borderLeft; x++)
        {
            colors.Add(s.texture.GetPixel(x, (rectY + borderBottom - 1)));
        }

        // Each colour repeats on every row between the corners. With top and bottom borders of 30
        // on a 576-high texture, rows 30 to 545 are filled; colors[x] is indexed by the column
        // within the border.
        for (int y = borderBottom; y < t.height - borderTop; y++)
        {
            for (int x = 0; x < borderLeft; x++)
            {
                t.SetPixel(x, y, Color.Lerp(t.GetPixel(x, y), colors[x], colors[x].a));
            }
        }
        colors.Clear();
        //Right
        for (int x = rectX + rectWidth - borderRight; x < rectX + rectWidth; x++)
        {
            // Right edge samples the same row across the right corner's columns.
            colors.Add(s.texture.GetPixel(x, (rectY + borderBottom - 1)));
        }

        for (int y = borderBottom; y < t.height - borderTop; y++)
        {
            for (int x = 0; x < borderRight; x++)
            {
                t.SetPixel(t.width - borderRight + x, y, Color.Lerp(t.GetPixel(t.width - borderRight + x, y), colors[x], colors[x].a));
            }
        }

        colors.Clear();
        //Bottom
        for (int y = rectY; y < rectY + borderBottom; y++)
        {
            // Bottom edge: the column at rectX + borderLeft - 1 supplies one colour per border
            // row, repeated on every t column from borderLeft up to t.width - borderRight.
            colors.Add(s.texture.GetPixel(rectX + borderLeft - 1, y));
        }

        for (int x = borderLeft; x < t.width - borderRight; x++)
        {
            for (int y = 0; y < borderBottom; y++)
            {
                t.SetPixel(x, y, Color.Lerp(t.GetPixel(x, y), colors[y], colors[y].a));
            }
        }

        colors.Clear();

        //Top
        for (int y = rectY + rectHeight - borderTop; y < rectY + rectHeight; y++)
        {
            // Top edge samples the same column across the top border rows, indexed from the start
            // of the top band.
            colors.Add(s.texture.GetPixel(rectX + borderLeft - 1, y));
        }

        for (int x = borderLeft; x < t.width - borderRight; x++)
        {
            for (int y = 0; y < borderTop; y++)
            {
                t.SetPixel(x, t.height - borderTop + y, Color.Lerp(t.GetPixel(x, t.height - borderTop + y), colors[y], colors[y].a));
            }
        }


    }
}

/*
 * Tints a pill-shaped background by a PropColor value, choosing round or square sprites for the
 * left and right ends. Each setter stores its value and redraws at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Ixvovik;


public class PropColorBgWidget : UIBehaviour
{
    public Image left;
    public Image right;
    public Image mid;

    [SerializeField]
    private Corner cornerType;
    public enum Corner
    {
        Round,
        Square,
    }
    [Header("----- Image Resouces -----")]
    public Sprite roundLeft;
    public Sprite roundRight;
    public Sprite SquareLeft;
    public Sprite SquareRight;
    public Sprite midSprite;

    [SerializeField]
    PropColor propColor = PropColor.White;

    public void SetColor(PropColor color)
    {
        propColor = color;
        RefreshUI();
    }

    public void SetCorner(Corner corner)
    {
        cornerType = corner;

        RefreshUI();
    }

    #region private method------
    
    /// <summary>
    /// Only the end images are updated. mid and midSprite are never touched here, so the middle
    /// keeps its own sprite and color.
    /// </summary>
    void RefreshUI()
    {
        Sprite eleLeft = cornerType == Corner.Round ? roundLeft : SquareLeft;
        Sprite eleRight = cornerType == Corner.Round ? roundRight : SquareRight;

        if (left != null)
        {
            left.overrideSprite = eleLeft;
            // The enum is cast to int for ResUtil, so both ends always get the same tint.
            left.color = ResUtil.GetColorByPropColor((int)propColor);
        }
        if (right != null)
        {
            right.overrideSprite = eleRight;
            right.color = ResUtil.GetColorByPropColor((int)propColor);
        }
    }
    
    #endregion

}

using System;
using UnityEngine;

namespace Popup
{
    public enum PopupType
    {
        LARGE,
        SMALL
    }

    public enum PopupContentType
    {
        IMAGE,
        TEXT
    }

    /// <summary>
    /// One item of a popup's body: an image with its colour, or a text.
    /// </summary>
    public struct PopupContent
    {
        public PopupContentType ContentType;
        public Sprite Image;
        public Color Color;
        public string Text;
    }

    /// <summary>
    /// The popup's button; after OnClickAction runs, the popup closes.
    /// </summary>
    public struct PopupButtonCreateInfo
    {
        public bool IsUsed;
        public string Text;
        public Action OnClickAction;
    }

    public class PopupCreateInfo
    {
        public PopupType PopupType;
        public string Title;
        public PopupContent[] Content;
        public PopupButtonCreateInfo RightButtonCreateInfo;
        public bool BlockBackground;
    }
}

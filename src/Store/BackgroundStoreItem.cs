/*
 * A shop background, kept once bought, with its background and corner sprites.
 */
using UnityEngine;

namespace Store
{
    public class BackgroundStoreItem : PersistentStoreItem
    {
        public Sprite BackgroundSprite;
        public Sprite TopCornerSprite;
    }
}

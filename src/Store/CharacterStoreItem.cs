/*
 * A shop character, kept once bought, with an animator, death sound and color.
 */
using UnityEngine;

namespace Store
{
    public class CharacterStoreItem : PersistentStoreItem
    {
        public RuntimeAnimatorController Animator;
        public AudioClip DeathSoundClip;
        public Color moveColor;
    }
}

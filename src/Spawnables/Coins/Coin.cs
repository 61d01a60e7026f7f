/*
 * Collectable coin that adds goldAmount to the player's gold reactive property when the player
 * touches it. Its spawn-position strategy is chosen once from spawnType: 0 for any random cell, 1
 * for a corner cell.
 */
using Assets.Scripts.GameManager;
using UnityEngine;

namespace Spawnables.Coins
{
    public class Coin : SpawnableBase, ICoin
    {
        private ICellSpawnGettable _cellSpawnGetter;
        public int goldAmount;
        public float _lifeTime;
        private AudioSource coinSound;
        private SpriteRenderer coinRenderer;
        public int spawnType;

        protected override float lifeTime
        {
            get { return _lifeTime; }
            set { _lifeTime = value; }
        }

        public override ICellSpawnGettable cellSpawnGetter
        {

            get
            {
                // Any spawnType other than 0 or 1 leaves the getter null, and the choice is
                // retried on each access.
                if (_cellSpawnGetter == null)
                {
                    if (spawnType == 0)
                        _cellSpawnGetter = new RandomSpawnCell();
                    else if (spawnType == 1)
                        _cellSpawnGetter = new CornerSpawnCell();
                }

                return _cellSpawnGetter;
            }
        }

        /// <summary>
        /// The components are fetched here, so OnTriggerEnter2D depends on CustomStart having run.
        /// </summary>
        protected override void CustomStart()
        {
            coinSound = GetComponent<AudioSource>();
            coinRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        public virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag(PlayerController.Tag))
            {
                var gold = GameLogicController.Instance.PlayerData.GoldRP;
                // Writing to the reactive property notifies its observers of the new gold total.
                gold.Value += goldAmount;
                coinRenderer.enabled = false;
                boxCollider2D.enabled = false;
                coinSound.Play();
                // Hidden and no longer collectable at once, but destroyed only after the sound
                // finishes, so the audio is not cut off.
                Destroy(gameObject, coinSound.clip.length);
            }
        }
    }
}

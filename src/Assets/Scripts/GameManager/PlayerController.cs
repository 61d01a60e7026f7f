/*
 * Moves the player sprite one grid cell per swipe. Update reads the first touch, compares its
 * horizontal and vertical travel against the minimum distances, and calls PlayerMove. PlayerMove
 * acts only while Idle: it takes the neighbouring cell from the Grid, flips the sprites, switches
 * to Moving and counts a dodge. Two per-frame subscriptions set up in Start interpolate toward the
 * target cell and reset to Idle on arrival, while Alive turning false disables the player and
 * plays the death sound. Awake has to run before Start because Start subscribes to the reactive
 * properties that Awake creates.
 */
namespace Assets.Scripts.GameManager
{
    using Arena;
    using global::Spawnables.Boosters;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// Needs an Animator, 2D rigidbody, 2D box collider and audio source on the same object.
    /// </summary>
    [RequireComponent(typeof(Animator), typeof(Rigidbody2D), typeof(BoxCollider2D))]
    [RequireComponent(typeof(AudioSource))]
    public class PlayerController : MonoBehaviour
    {
        public const string Tag = "Player";

        #region private variables
        
        /// <summary>
        /// Direction of the step in progress, None while idle; its integer value goes to the
        /// animator's MoveDirection parameter.
        /// </summary>
        private Grid.MoveDirection _moveDirection = Grid.MoveDirection.None;
        /// <summary>
        /// Screen position where the current touch began, recorded on TouchPhase.Began and compared
        /// when the touch ends.
        /// </summary>
        private Vector2 startPos;
        #endregion

        #region constant variables

        public float moveRate;
        /// <summary>
        /// Fraction of a step covered per second, because Weight grows by moveSpeed * deltaTime; a
        /// value of 4 finishes a step in 0.25 s.
        /// </summary>
        public float moveSpeed;
        /// <summary>
        /// Minimum vertical and horizontal travel in screen pixels; a touch that stays under both
        /// is ignored as a tap.
        /// </summary>
        public float minSwipeDistY;
        public float minSwipeDistX;
        public float doubleTapTime;

        #endregion

        #region Unity properties

        public  GameObject    flashBooster;
        public  Animator      animator;
        public  AudioSource   audioSource;
        /// <summary>
        /// Second renderer that is flipped together with the main sprite and tinted with the
        /// selected character's moveColor.
        /// </summary>
        public  SpriteRenderer moveSpriteRenderer;
        #endregion

        #region Properties
        
        private Grid Grid { get; set; }

        /// <summary>
        /// StartCell and TargetCell are the ends of the current step; TargetCell is null whenever
        /// no step is running.
        /// </summary>
        private Cell StartCell { get; set; }

        private Cell TargetCell { get; set; }

        /// <summary>
        /// Interpolation factor from StartCell to TargetCell, reset to 0 on arrival; Vector3.Lerp
        /// clamps it to 1, so the sprite never overshoots.
        /// </summary>
        private float Weight { get; set; }

        /// <summary>
        /// Starts true in Awake; setting it false runs the death subscription in Start.
        /// </summary>
        public BoolReactiveProperty Alive { get; private set; }

        /// <summary>
        /// PlayerMove uses it as the start of each step, and this class sets it only when a step
        /// finishes.
        /// </summary>
        public Cell CurrentPosition { get; set; }
        public ReactiveProperty<Booster> ActiveBooster { get; private set; }

        private SpriteRenderer SpriteRenderer { get; set; }

        public ReactiveProperty<State> PlayerState { get; set; }

        public Player.IDiable Diable { get; set; }

        #endregion

        /// <summary>
        /// These integer values are sent to the animator's State parameter, so renumbering them
        /// changes what the animator receives.
        /// </summary>
        public enum State
        {
            Idle = 0,
            Moving = 1,
            Disabled = 2
        }

        private void Awake()
        {
            // PlayerState starts at the enum default, Idle (0).
            Alive = new BoolReactiveProperty(true);
            PlayerState = new ReactiveProperty<State>();
            ActiveBooster = new ReactiveProperty<Booster>();
            SpriteRenderer = GetComponent<SpriteRenderer>();
            Diable = new Player.PlayerDie();
        }

        private void Start()
        {
            // Matches the player's rotation to the rotation held by the screen orientation
            // handler.
            transform.rotation = Quaternion.Euler(global::GraphicsInterface.ScreenOrientationHandler.rotation);

            // Needs exactly one object with the grid tag that carries a Grid component; otherwise
            // this line throws.
            Grid = GameObject.FindGameObjectWithTag(Grid.Tag).GetComponent<Grid>();
            

            // Ловим смерть
            Alive
                .Where(isAlive => !isAlive)
                .Subscribe(_ =>
                {
                    // Disabled stops both per-frame subscriptions and makes PlayerMove ignore
                    // input.
                    PlayerState.Value = State.Disabled;
                    audioSource.Play();
                });

            // Остановка игрока
            Observable.EveryUpdate()
                .Where(_ => PlayerState.Value == State.Moving)
                .Where(_ => TargetCell != null && TargetCell.position == (Vector2) transform.position)
                .Subscribe(_ =>
                {
                    // Arrival check: Vector2 equality in Unity tolerates tiny float differences.
                    // Clearing TargetCell keeps the check from firing again, and resetting Weight
                    // prepares the next step.
                    CurrentPosition = TargetCell;

                    _moveDirection = Grid.MoveDirection.None;
                    TargetCell = null;
                    Weight = 0;
                    PlayerState.Value = State.Idle;
                    animator.SetInteger("State", (int) PlayerState.Value);
                    animator.SetInteger("MoveDirection", (int) _moveDirection);

                    
                })
                .AddTo(this);

            // Движение игрока
            Observable.EveryUpdate()
                .Where(_ => PlayerState.Value == State.Moving)
                .Subscribe(_ =>
                {
                    // At moveSpeed 4 and 60 fps, Weight rises by about 0.067 each frame and
                    // reaches 1 after about 15 frames.
                    Weight += moveSpeed * Time.deltaTime;
                    transform.position = Vector3.Lerp(StartCell.position, TargetCell.position, Weight);
                    
                })
                .AddTo(this);

            // The selected character is read only once, so a selection made after Start does not
            // change this player's animator, sound or tint.
            var selectedPlayer = GameLogicController.Instance.PlayerData.SelectedPlayer;

            animator.runtimeAnimatorController = selectedPlayer.Value.Animator;
            audioSource.clip = selectedPlayer.Value.DeathSoundClip;
            moveSpriteRenderer.color = selectedPlayer.Value.moveColor;
        }

        private void Update()
        {
            // Only the first touch is examined.
            if (Input.touchCount > 0)
            {
                var touch = Input.touches[0];
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        startPos = touch.position;
                        break;

                    case TouchPhase.Ended:

                        // Absolute travel along each axis; a touch from (100,200) to (180,210)
                        // gives Y = 10 and X = 80.
                        var currentSwipeDistY  = (new Vector3(0, touch.position.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
                        var currentSwipeDistX = (new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;

                        // A move needs the larger distance to also exceed its own axis minimum.
                        // With minSwipeDistX 50, the example gives X = 80 > 10 and > 50, so it
                        // moves Right. Equal distances move nothing.
                        if (currentSwipeDistX < minSwipeDistX && currentSwipeDistY < minSwipeDistY)
                        {
                            return;
                        }
                        else if (currentSwipeDistX > currentSwipeDistY && currentSwipeDistX > minSwipeDistX)
                        {
                            //да смахнули
                            var sign = Mathf.Sign(touch.position.x - startPos.x);
                            // X exceeds its minimum here, so the difference is nonzero and the
                            // sign is either +1 or -1.
                            if (sign > 0 ) { PlayerMove(Grid.MoveDirection.Right); }
                            else if (sign < 0) { PlayerMove(Grid.MoveDirection.Left); }
                        }
                        else if (currentSwipeDistY > currentSwipeDistX && currentSwipeDistY > minSwipeDistY)
                        {
                            // Screen y grows upward, so a positive difference means Up.
                            var sign = Mathf.Sign(touch.position.y - startPos.y);
                            if (sign > 0) { PlayerMove(Grid.MoveDirection.Up); }
                            else if (sign < 0) { PlayerMove(Grid.MoveDirection.Bottom); }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Starts a step only from Idle; calls made while Moving or Disabled are ignored. At a grid
        /// edge where no cell is returned, the state stays Idle.
        /// </summary>
        public void PlayerMove(Grid.MoveDirection direction)
        {
            switch (PlayerState.Value)
            {
                case State.Idle:
                {
                    StartCell = CurrentPosition;
                    TargetCell = Grid.GetCellFromDirection(CurrentPosition, direction);

                    if (TargetCell != null)
                    {
                        _moveDirection = direction;

                        // Up and Bottom moves keep the current flip.
                        if (direction == Grid.MoveDirection.Right)
                        {
                            SpriteRenderer.flipX = false;
                            moveSpriteRenderer.flipX = false;
                        }
                        else if (direction == Grid.MoveDirection.Left)
                        {
                            SpriteRenderer.flipX = true;
                            moveSpriteRenderer.flipX = true;
                        }

                        // Moving turns on the per-frame interpolation from the next update onward.
                        PlayerState.Value = State.Moving;
                        animator.SetInteger("State", (int) PlayerState.Value);
                        animator.SetInteger("MoveDirection", (int) _moveDirection);

                        // Each step that actually starts counts as a dodge in the stats.
                        GameLogicController.Instance.PlayerData.PlayerStats.TimesDodgedRP.Value += 1;
                    }
                }
                    break;
            }
        }
    }
}

using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.AttackTypes.TypeGetter;
using Spawnables.Hazards.Object;
using UniRx;
using UnityEngine;

namespace Spawnables.Hazards {
  // ReSharper disable once ClassNeverInstantiated.Global
  // ReSharper disable once RedundantUsingDirective.Global
  public class Round : ScriptableObject {
    public string description;
    /// <summary>
    /// Set by HazardManager when the player dies in this round.
    /// </summary>
    public IntReactiveProperty Score { get; private set; }
    public GameObject highLighter;
    public Sprite topRightHighLighter;
    public Sprite bottomLeftHighLighter;
    public HazardAttackType CurrentAttackType { get; set; }

    public Hazard hazard;

    //Animation object at the some time as the round change
    public GameObject startAnimatorObject;
    public Sprite startSprite;

    //AttackTypeOptions. Every configuration related to different types of attacks must go here, not at the attackType scriptable object	
    public AttackTypeGetter attackTypeGetter;
    public HazardAttackType[] attackTypes = new HazardAttackType[0];
    /// <summary>
    /// ScriptableObject Awake runs when the asset loads, so Score may hold a value across play
    /// sessions in the editor.
    /// </summary>
    private void Awake() {
      Score = new IntReactiveProperty();
    }
  }
}

/*
 * Controls one thrown stick. Init resets it at the start position with its colour sprite, Fire
 * launches it upward once, and a trigger contact stops it and decides the outcome by the other
 * collider's tag.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{

  public class Stick : MonoBehaviour
  {
    public int Index { get; private set; }
    private bool init;
    private const float Speed = 10f;
    private const float INIT_POS = -500f;
    private const float PIZZA = -140f;

    private RectTransform rtm;
    private Image image;
    private Vector2 position;
    private Collider2D collider;
    private Rigidbody2D body;

    private bool fired;
    private bool stuck;

    private void Awake()
    {
      // Guarded so that Init can run this setup itself if it is called before Unity's Awake.
      if (!init)
      {
        rtm = transform as RectTransform;
        image = GetComponent<Image>();
        init = true;

        collider = GetComponent<Collider2D>();
        body = GetComponent<Rigidbody2D>();
      }
    }

    public void Init(int index)
    {
      if (!init)
        Awake();

      Index = index;
      fired = false;
      stuck = false;
      // Restoring a solid collider and zero velocity lets a reused stick be fired again.
      collider.isTrigger = false;
      body.velocity = Vector2.zero;
      position.Set(0f, INIT_POS);
      rtm.anchoredPosition = position;
      image.overrideSprite = GamePanel.Instance.spriteSticks[Index];
    }

    public void Fire()
    {
      if (fired)
        return;

      fired = true;
      body.velocity = new Vector2(0f, Speed);
      SoundManager.Instance.Play("button");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
      if (stuck)
        return;

      // Becoming a trigger and stopping happen before the tag check, so any contact while not
      // stuck halts the stick.
      collider.isTrigger = true;
      body.velocity = Vector2.zero;
      if (other.CompareTag("Stick"))
      {
        GamePanel.Instance.GameOver();
        MovementEffects.Timing.RunCoroutine(DelayedStuck());
        stuck = true;
      }
      else if (other.CompareTag("Pizza")) //정상적으로 꽃았을때
      {
        // The pizza hit is reported one frame later, and stuck is set only at that point.
        MovementEffects.Timing.RunCoroutine(DelayedPizza());
      }
      else if (other.CompareTag("Item"))
      {
        // Hitting an item consumes this stick at once and spawns a replacement.
        stuck = true;
        other.GetComponent<Item>().Shoot();
        GamePanel.Instance.DespawnStick(this);
        GamePanel.Instance.NewStick();
      }
    }

    private System.Collections.Generic.IEnumerator<float> DelayedPizza()
    {
      yield return MovementEffects.Timing.WaitForOneFrame;

      GamePanel.Instance.Hit();
      if (GamePanel.Instance.State == GamePanel.eState.Play)
        image.overrideSprite = GamePanel.Instance.spriteSticks[6];

      stuck = true;
    }

    private System.Collections.Generic.IEnumerator<float> DelayedStuck()
    {
      yield return MovementEffects.Timing.WaitForOneFrame;
      stuck = true;
    }


  }

}

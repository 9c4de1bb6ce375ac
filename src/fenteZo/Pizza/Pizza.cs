/*
 * Runs the spinning pizza target. Init rolls the colour count, slice count, spin speed and scale
 * from the game panel's difficulty values, shows the matching sauce slices, clears old toppings
 * and slides the pizza in. Update spins it while the game is not paused, at half rate while a slow
 * item is active. Hit turns a landed stick's angle into a slice and checks its colour against a
 * shuffled mapping.
 */
using SoldeFen;
using UnityEngine;
using UnityEngine.UI;

namespace fenteZo.Pizza
{

  public class Pizza : MonoBehaviour
  {
    public const int COLORS = 6;
    public const int SLICES = 12;
    public static float[] SLICE_SIZE;     // index 1~12
    public static float[] SLICE_ANGLE;    // index 1~12
    private const float X_START = -720f;
    private const float X_END = 720f;

    // 최소 최대
    private const int SLICES_MIN = 3;
    private const int SLICES_MAX = 12;
    private const float SLICES_DIFF = 9f;
    private const int COLORS_MIN = 2;
    private const int COLORS_MAX = 6;
    private const float COLORS_DIFF = 4f;
    private const float SPEED_MIN = 100f;
    private const float SPEED_MAX = 200f;
    private const float SPEED_DIFF = 100f;
    private const float SIZE_MIN = 0.5f;
    private const float SIZE_MAX = 1f;
    private const float SIZE_DIFF = 0.5f;
    private const float SLOW_TIME = 5f;

    private RectTransform rtm;
    public Transform tmSticks;
    public int Colors { get; private set; }
    public int Slices { get; private set; }
    public float SliceSize { get; private set; }
    public float SliceAngle { get; private set; }
    private Vector3 angle;
    private int[] mapping = new int[] { 0, 1, 2, 3, 4, 5 };
    private bool direction;
    private float speed;
    private float slowTime;
    public Transform tmSauce;
    private Sauce[] sauces;
    private bool oneColor;
    public Transform tmToppings;
    public Topping prefabTopping;
    private FastPool poolToppings;

    private void Awake()
    {
      // The tables are sized SLICES + 1 so they can be indexed directly by slice count, and index
      // 0 stays 0; for 8 slices, SLICE_SIZE[8] is 0.125 and SLICE_ANGLE[8] is 45.05.
      SLICE_SIZE = new float[SLICES + 1];
      SLICE_ANGLE = new float[SLICES + 1];
      for (int i = 1; i <= SLICES; ++i)
      {
        SLICE_SIZE[i] = 1f / i;
        SLICE_ANGLE[i] = 360f / i + 0.05f;  // 영 확률로 블럭 레이캐스트 오버랩 해소
      }

      rtm = transform as RectTransform;
      sauces = tmSauce.GetComponentsInChildren<Sauce>();
    }

    private void Start()
    {
      poolToppings = FastPoolManager.GetPool(prefabTopping);
    }

    private void Update()
    {
      if (PausePopup.Instance.Visible)
        return;

      float deltaTime = Time.deltaTime;
      if (slowTime > 0f)
      {
        slowTime -= deltaTime;
        angle.z += speed * deltaTime * 0.5f;
      }
      else
      {
        angle.z += speed * deltaTime;
      }

      // One subtraction or addition is enough as long as a single frame's step stays under 360
      // degrees.
      if (angle.z > 360)
        angle.z -= 360;
      else if (angle.z < 0)
        angle.z += 360;

      rtm.eulerAngles = angle;
    }

    public void Init()
    {
      mapping.RandomizeBuiltinArray();

      // With a difficulty of 0.5 the roll is capped at 0.5, so colours range from 2 to 2 + floor(4
      // × 0.5) = 4; the clamps keep colours within 2..6 and slices within 3..12.
      Colors = Mathf.Clamp(COLORS_MIN + Mathf.FloorToInt(COLORS_DIFF * Random.Range(0f, GamePanel.Instance.GetDifficulty(GamePanel.DIFF_COLORS))), COLORS_MIN, COLORS_MAX);
      Slices = Mathf.Clamp(SLICES_MIN + Mathf.FloorToInt(SLICES_DIFF * Random.Range(0f, GamePanel.Instance.GetDifficulty(GamePanel.DIFF_SLICES))), SLICES_MIN, SLICES_MAX);
      SliceSize = SLICE_SIZE[Slices];
      SliceAngle = SLICE_ANGLE[Slices];

      direction = Random.value > 0.5f;
      // The spin magnitude lies between SPEED_MIN and SPEED_MIN + SPEED_DIFF × difficulty, with a
      // random sign, and a higher size difficulty can shrink the scale from 1 toward 0.5.
      speed = (direction ? 1f : -1f) * (Random.Range(0f, GamePanel.Instance.GetDifficulty(GamePanel.DIFF_SPEED)) * SPEED_DIFF + SPEED_MIN);
      transform.localScale = Vector3.one * (SIZE_MIN + SIZE_DIFF * (1f - Random.Range(0f, GamePanel.Instance.GetDifficulty(GamePanel.DIFF_SIZE))));

      oneColor = false;

      int i = 0;
      // tmSauce needs at least SLICES Sauce children: the first Slices are shown with their own
      // index and the rest are hidden.
      for (; i < Slices; ++i)
        sauces[i].Show(i);
      for (; i < SLICES; ++i)
        sauces[i].Hide();

      // Each FastDestroy takes the first topping out of tmToppings, so this returns all of them.
      while (tmToppings.childCount > 0)
        poolToppings.FastDestroy(tmToppings.GetChild(0));

      gameObject.SetActive(true);

      MovementEffects.Timing.RunCoroutine(AnimShow(true));
    }

    private System.Collections.Generic.IEnumerator<float> AnimShow(bool show)
    {
      float time = 0f;
      float duration = 0.2f;
      Vector2 pos = rtm.anchoredPosition;
      pos.x = show ? X_START : 0f;
      rtm.anchoredPosition = pos;

      while (time < duration)
      {
        yield return MovementEffects.Timing.WaitForOneFrame;
        time += MovementEffects.Timing.DeltaTime;
        if (show)
          pos.x = Mathf.Lerp(pos.x, 0f, time / duration);
        else
          pos.x = Mathf.Lerp(pos.x, X_END, time / duration);
        rtm.anchoredPosition = pos;
      }
    }

    public void Hide()
    {
      MovementEffects.Timing.RunCoroutine(AnimShow(false));
    }

    // 사실상 Stick의 메소드
    public bool Hit(Stick stick)
    {
      // 구간수로 나눠서 그 나머지부터
      stick.transform.SetParent(tmSticks);

      // Because the stick was just reparented, this z is relative to the spinning pizza. Example:
      // z = 100, 8 slices and SliceAngle 45.05 give ceil(2.22) = 3, then 3 % 8 % 6 = 3, which is
      // compared with Mapping(3).
      float z = stick.transform.localEulerAngles.z;
      if (!oneColor && stick.Index != Mapping(Mathf.CeilToInt(z / SliceAngle) % Slices % COLORS)) // 케이크의 index로 환산했을 때 map 색상과 다르면
        return false;

      // On a mismatch false is returned before any topping is added; a one-colour hit skips the
      // check, then restores each slice's own colour and clears the flag.
      if (GamePanel.Instance.State == GamePanel.eState.Play)
        Toppings(stick.Index);

      if (oneColor)
      {
        for (int sliceIndex = 0; sliceIndex < Slices; ++sliceIndex)
          sauces[sliceIndex].Show(sliceIndex);

        oneColor = false;
      }

      return true;
    }

    private void Toppings(int index)
    {
      // Integer Random.Range excludes its upper bound, so each hit adds 4 or 5 toppings.
      int num = Random.Range(4, 6);
      for (int i = 0; i < num; ++i)
      {
        Topping topping = poolToppings.FastInstantiate<Topping>(tmToppings);
        topping.Init(index);
      }
    }

    public int Mapping(int index)
    {
      return mapping[index % Colors];
    }

    public void SlowItem()
    {
      slowTime = SLOW_TIME;
    }

    public void OneColorItem(int index)
    {
      oneColor = true;
      for (int i = 0; i < Slices; ++i)
        sauces[i].SetColor(index);
    }
  }

}

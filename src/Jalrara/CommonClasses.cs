/*
 * Acts as a shared registry of manager components that other scripts reach through the
 * CommonClasses GameObject. Awake fills every field from components on this same object, except
 * game, which comes from a separate GameService object. Because Awake runs first, these references
 * are ready before any Start that reads them. A component that is missing leaves its field null.
 */
using UnityEngine;
using UnityEngine.UI;
using Disposable;
using Sick;

namespace Jalrara
{
  public class CommonClasses : MonoBehaviour
  {
    public GameService game;
    public UIManager ui;
    public ScoreModel score;
    public PointModel point;
    public PointManager pmanager;
    public SoundManager sound;
    public DialogManager dialog;
    public UIPoolManager uipool;
    public Indicator indicator;
    public StartGameManager start;
    public PurchaseManager purchase;
    public ParticleManager particle;
    public NetworkManager network;
    public FileController file;
    public PlayManager play;
    public GiftManager gift;

    void Awake ()
    {
      game = GameObject.Find ("GameService").GetComponent<GameService> ();

      ui = GetComponent<UIManager>();
      score = GetComponent<ScoreModel> ();
      point = GetComponent<PointModel> ();
      pmanager = GetComponent<PointManager>();
      sound = GetComponent<SoundManager>();
      dialog = GetComponent<DialogManager> ();
      uipool = GetComponent<UIPoolManager>();
      indicator = GetComponent<Indicator>();
      start = GetComponent<StartGameManager>();
      purchase = GetComponent<PurchaseManager>();
      particle = GetComponent<ParticleManager>();
      network = GetComponent<NetworkManager>();
      file = GetComponent<FileController>();
      play = GetComponent<PlayManager>();
      gift = GetComponent<GiftManager>();
    }
  }
}

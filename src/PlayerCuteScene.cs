/*
 * Runs a tutorial sequence from the player's trigger contacts with tagged zones. A movement prompt
 * shows inside the HowToMove zone until a monster spawns, 12 seconds after the shoot tutorial
 * starts. Once that monster object is gone, a return-to-base line plays, and entering OpenBase
 * after that opens the base 15.5 seconds later. Later zones close the door behind the player and
 * bring in the captain, and after his talk the scene fades out and loads level 1. The PlayOnce
 * counters make each step fire once and enforce this order, and JimmyRotation turns to face the
 * player every frame.
 */
using Cinemachine;
using System.Collections;
using UnityEngine;

public class PlayerCuteScene : MonoBehaviour
{
    public Animator HowToMove;
    public Animator MoveDownTutorialScene;
    public Animator MoveUpTutorialScene;
    public Animator doorOpen;
    public Animator fadeOut;



    public AudioSource ShootTutorial;
    public AudioSource GoBackToBase;
    public AudioSource BaseOpen;
    public AudioSource doorAudio;
    public AudioSource CaptainTalk;
    public AudioSource JimmyTalk;

    public GameObject monsterSpawnTutorial;
    public GameObject roof;
    public GameObject NPCs;
    public GameObject Lights;
    public GameObject SpawnCaptain;
    public GameObject DoorlightLeft;
    public GameObject DoorlightRight;

    public Transform JimmyRotation;

    private GameObject newMonster;

    public Lights monsterIsDead;
    public Collider2D BaseDoorBlockCollider;

    private int PlayOnce = 0;
    private int PlayOnce_01 = 0;
    private int PlayOnce_02 = 0;
    private int PlayOnce_03 = 0;

    private bool IsMovingTutorialOn = false;
    private bool IsMonsterAlive = false;
    private bool IsGoBackToBasePlaying = false;

    private void Awake()
    {
        // The base contents and door lights start hidden. OpenBaseScene reveals the NPCs, lights
        // and door lights, and the Jimmy zone reveals the captain.
        NPCs.SetActive(false);
        Lights.SetActive(false);
        SpawnCaptain.SetActive(false);
        DoorlightLeft.SetActive(false);
        DoorlightRight.SetActive(false);

    }

    void Update()
    {
        if (IsMovingTutorialOn == true)
        {
            if (IsMonsterAlive == false)
            {
                HowToMove.SetBool("IsOn", true);
                MoveUpTutorialScene.SetBool("IsOn", true);
            }
        }
        else
        {
            HowToMove.SetBool("IsOn", false);
            MoveUpTutorialScene.SetBool("IsOn", false);
        }


        // IsMonsterAlive is never cleared, so from the spawn on, a check coroutine starts each
        // frame while none is playing. It does nothing until newMonster is destroyed, and
        // PlayOnce_01 limits the line to a single play.
        if(IsMonsterAlive && !IsGoBackToBasePlaying)
        {
            StartCoroutine(GoBackToBaseScene());
        }

        JimmyRotate();
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("HowToMove"))
        {
            IsMovingTutorialOn = true;
        }

        if(collision.CompareTag("ShootTutorialPlayAudio") && PlayOnce == 0)
        {
            ShootTutorial.Play();
            PlayOnce++;
            StartCoroutine(SpawnMonster());
        }

        if(collision.CompareTag("OpenBase"))
        {
                StartCoroutine(OpenBaseScene());
        }

        if(collision.CompareTag("CaptainFirstScene"))
        {
            if(PlayOnce_03 == 0) 
            StartCoroutine(CaptainTalking());
            PlayOnce_03 = PlayOnce_03 + 1;
        }

        if (collision.CompareTag("JImmyFirstScene") && PlayOnce_02 == 0)
        {
            // Closing the door and re-enabling the block collider shut the player inside once they
            // reach Jimmy.
            doorOpen.SetTrigger("Close");
            BaseDoorBlockCollider.enabled = true;
            SpawnCaptain.SetActive(true);
            JimmyTalk.Play();
            PlayOnce_02++;   
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("HowToMove"))
        {
            IsMovingTutorialOn = false;
        }
    }

    private IEnumerator SpawnMonster()
    {
        yield return new WaitForSeconds(12f);

        Vector2 position = new Vector2(17.01f, 8.7f);

        // Equal min and max bounds pin this Lights' flicker repositioning to the spawn point.
        monsterIsDead.MaxLightSpawnX = position.x;
        monsterIsDead.MinLightSpawnX = position.x;
        monsterIsDead.MaxLightSpawnY = position.y;
        monsterIsDead.MinLightSpawnY = position.y;

        newMonster = Instantiate(monsterSpawnTutorial, position, transform.rotation);

        IsMonsterAlive = true;

    }

    private IEnumerator GoBackToBaseScene()
    {
    
        
        if(newMonster == null && PlayOnce_01 == 0)
        {
            PlayOnce_01++;
            IsGoBackToBasePlaying = true;
            GoBackToBase.Play();
            yield return new WaitForSeconds(9.5f);
            MoveDownTutorialScene.SetBool("IsOn", true);
            IsGoBackToBasePlaying = false;
        }
    }

    private IEnumerator OpenBaseScene()
    {
      // This runs only after the return-to-base line, which sets PlayOnce_01 to 1. Raising it to 2
      // stops later entries from repeating the opening.
      if(PlayOnce_01 == 1)  
        {
            PlayOnce_01++;
            BaseOpen.Play();
            DoorlightLeft.SetActive(true);
            DoorlightRight.SetActive(true);
            yield return new WaitForSeconds(15.5f);
            doorAudio.Play();
            doorOpen.SetTrigger("Open");
            Lights.SetActive(true);
            Destroy(roof);
            BaseDoorBlockCollider.enabled = false;
            NPCs.SetActive(true);
        }
    }

    private IEnumerator CaptainTalking()
    {
        CaptainTalk.Play();

        yield return new WaitForSeconds(13);

       fadeOut.SetTrigger("fadeOut");

     

        yield return new WaitForSeconds(2.5f);

        SceneChanger.lLevel_1.Load();
        
    }

    private void JimmyRotate()
    {
        // The vector from JimmyRotation to the player becomes its up direction.
        Vector2 motionOffScreen = new Vector2(transform.position.x - JimmyRotation.transform.position.x, transform.position.y - JimmyRotation.transform.position.y);
        JimmyRotation.transform.up = motionOffScreen;
    }
}

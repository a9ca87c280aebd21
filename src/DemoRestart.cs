/*
 * Drives a scripted demo sequence through public methods that other components call, and reloads
 * the demo scene when R is pressed. Most sounds share the single audioSource, so each call swaps
 * its clip and restarts it, cutting off whatever was playing. Pitch and volume carry over between
 * calls: after PlayPop sets pitch 3 and volume 0.2, ShovelSound plays at those same settings
 * because it sets neither.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DemoRestart : MonoBehaviour
{
    public AudioClip shovel;
    public AudioClip thud;
    public AudioSource audioSource;
    public AudioClip rumble;
    public AudioClip confirm;
    public AudioClip yay;
    public AudioClip bang;
    public AudioClip pop;

    public Transform mainCamera;
    public ParticleSystem splash;
    public Animator nuggetAnimator;
    public GameObject switchSprite;
    public AudioSource music;
    public Animator ca;

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene("SwitchTrailerScene");
        }
    }

    public void ShovelSound()
    {
        audioSource.clip = shovel;
        audioSource.Play();
    }

    public void PlayThud()
    {
        // Pitch 3 stays in place for later calls that do not reset it, such as ShovelSound.
        audioSource.pitch = 3;
        audioSource.clip = thud;
        audioSource.Play();
    }

    public void PlayThud2()
    {
        audioSource.pitch = 3;
        audioSource.clip = thud;
        audioSource.Play();
    }

    public void PlayRumble()
    {
        audioSource.pitch = 1;
        audioSource.clip = rumble;
        audioSource.Play();
    }

    public void StopRumble()
    {
        // Stops whatever clip the shared source is playing, not only the rumble.
        audioSource.Stop();
    }

    public void ReloadScene()
    {
        SceneManager.LoadScene("SwitchTrailerScene");
    }

    public void StartShake()
    {
        PlayRumble();
        // DOTween shake lasting 4 seconds with strength 0.1, vibrato 30 and randomness 90, without
        // snapping or fading out.
        mainCamera.DOShakePosition(4, 0.1f, 30, 90, false, false);
    }

    public void PlaySplash()
    {
        PlayThud2();
        splash.Play();
    }

    public void StartShake2()
    {
        nuggetAnimator.SetTrigger("HoldUp");
        mainCamera.DOShakePosition(3, 0.01f, 100, 90, false, false);
    }

    public void PlayLowRumble()
    {
        audioSource.pitch = 1;
        // Half volume persists into later calls that leave volume alone, such as PlayThud or
        // ShovelSound, until PlayConfirm or Emerge sets it back to 1.
        audioSource.volume = 0.5f;
        audioSource.clip = rumble;
        audioSource.Play();
    }

    public void PlaySplash2()
    {
        splash.Play();
        StopRumble();
        // Emerge swaps in the bang clip straight after StopRumble, so the bang plays at pitch 1
        // and volume 1.
        Emerge();
    }

    public void PlayConfirm()
    {
        audioSource.pitch = 1;
        audioSource.volume = 1;
        audioSource.clip = confirm;
        audioSource.Play();
    }

    public void PlayPop()
    {
        audioSource.pitch = 3;
        audioSource.volume = 0.2f;
        audioSource.clip = pop;
        audioSource.Play();
    }

    public void Emerge()
    {
        audioSource.pitch = 1;
        audioSource.volume = 1;
        audioSource.clip = bang;
        audioSource.Play();
    }

    public void PlayMusic()
    {
        music.Play();
        // The music uses its own source and overlaps yay, which plays at whatever pitch and volume
        // were left from earlier calls.
        audioSource.clip = yay;
        audioSource.Play();
    }

    public void StartCanvas()
    {
        ca.SetTrigger("Canvas1");
    }
}

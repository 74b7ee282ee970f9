/*
 * Drives the climber's Animator and sounds for sideways moves, falls, reset, the special power and
 * the shop purchase animation. Moves and falls set active to true; UnSet and Reset clear it, and
 * fail suppresses move animations until Reset. Reach and FlyEnd tell the player controller to
 * enter its next hold, and a fall ends the game one second later. FlyStart applies the power and
 * starts its animation, Fly shows the aActivar objects and FlyEnd hides them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    Animator anim;
    public Character character;
    public bool active;
    public bool fail;
    public Autopilot power;
    public GameObject[] aActivar;
    float blend;

    void Awake()
    {
        anim = GetComponent<Animator>();
        character = GetComponent<Character>();
    }
    void Start () {
        
    }

    float NextBlend()
    {
        // Steps the Blend value through 0.5, 1 and 0 on successive moves.
        blend += 0.5f;
        if (blend > 1f)
            blend = 0f;
        return blend;
    }

    public void SetLeft()
    {
        ResetTriggers();
        if (!fail)
        {
            anim.SetFloat("Blend", NextBlend());
            anim.SetTrigger("Left");
            GameController.instance.audios.Esfuerzo();
        }        
        // active is set even after a failure; GoUp in PlayerControl refuses moves while it is
        // true, so input stays blocked until UnSet or Reset.
        active = true;
    }

    public void SetRight()
    {
        ResetTriggers();
        if (!fail)
        {
            anim.SetFloat("Blend", NextBlend());
            anim.SetTrigger("Right");
            GameController.instance.audios.Esfuerzo();
        }
        active = true;
    }

    public void SetFall()
    {
        anim.speed = 1;
        ResetTriggers();
        // Unlike the side falls, the pending Left and Right triggers are also cleared so a queued
        // move cannot play after the break animation.
        anim.ResetTrigger("Right");
        anim.ResetTrigger("Left");
        fail = true;
        anim.SetTrigger("FailBreak");
        active = true;
        Fall();
    }

    public void SetFallRight()
    {
        anim.speed = 1;
        ResetTriggers();
        fail = true;
        anim.SetTrigger("FailRight");
        active = true;
        Fall();
    }

    public void SetFallLeft()
    {
        anim.speed = 1;
        ResetTriggers();        
        fail = true;
        anim.SetTrigger("FailLeft");
        active = true;
        Fall();
    }

    public void Reset()
    {
        ResetTriggers();
        fail = false;
        anim.SetTrigger("Reset");
        active = false;        
    }

    public void ResetAutopilot()
    {
        Debug.Log("resetAuto");
        power.Reset();
    }

    public void UnSet()
    {
        active = false;
    }

    public void PurchaseEnd()
    {
        Shop.instance.WaitAndClose();
    }

    [ContextMenu("AnimPurchase")]    
    public void PurchaseAnim(bool close)
    {
        Debug.Log("purchase " + name);

        StartCoroutine(CO_PurchaseAnim(close));      
    }

    IEnumerator CO_PurchaseAnim(bool close)
    {        
        var time = Time.time;
        bool fired = false;        
        // Runs for one second, scaling the object by the purchaseAnim curve sampled at elapsed
        // times 0 to 1.
        while (time + 1 > Time.time)
        {            
            transform.localScale = Vector3.one * GameController.instance.purchaseAnim.Evaluate(Time.time - time);
            // Half a second in, the shop close is requested once; fired keeps later frames from
            // repeating it.
            if (!fired && time + 0.5f < Time.time)
            {
                fired = true;
                if (close)
                    Shop.instance.WaitAndClose();
            }
            if (!close)
                Shop.instance.panelCentral.materialForRendering.SetFloat("_intensity", 2f - (Time.time - time));
            yield return new WaitForEndOfFrame();
        }
    }

    public void Reach()
    {
        ArrayControl.instance.player.EnterNext();
    }

    void ResetTriggers()
    {
        anim.ResetTrigger("FailRight");
        anim.ResetTrigger("FailLeft");
        anim.ResetTrigger("FailBreak");
        anim.ResetTrigger("Reset");
    }    

    void Fall()
    {
        GameController.instance.audios.Grito();
        StartCoroutine(C_Fall());
    }

    IEnumerator C_Fall()
    {
        yield return new WaitForSeconds(1f);
        // The game leaves play one second after the fall starts.
        GameController.instance.inGame = false;
    }

    public void Speed(float speed)
    {
        if (character._name == "Flush" && speed > 1 && power.IsActive())
        {
            // For the Flush character with an active power, a speed above 1 is raised to
            // powerTime; speed 2 with powerTime 3 becomes 8.
            speed = Mathf.Pow(speed, power.powerTime);
        }
        // Lerping by deltaTime*5 eases toward the target; at 60 fps each frame closes about 8% of
        // the gap.
        anim.speed = Mathf.Lerp(anim.speed, speed, Time.deltaTime * 5);
    }

    public void FlyStart()
    {
        power.Apply();
        Debug.Log("FLYSTART");
        if (power.tipo == Autopilot.Type.Fly)
            anim.SetFloat("specialanim", power.animation);
        if (character._name == "Slender")
            SlenderEffect.Init();

        // specialstart fires only when Apply left the power active.
        if (power.IsActive())
            anim.SetTrigger("specialstart");
    }

    public void Fly()
    {
        ArrayControl.instance.Fly();
        Debug.Log("FLY");
        foreach (var obj in aActivar)
        {
            obj.SetActive(true);
        }
        anim.SetTrigger("special");
    }

    public void FlyEnd()
    {
        Debug.Log("FLYEND");
        anim.SetTrigger("specialend");
        foreach (var obj in aActivar)
        {
            obj.SetActive(false);
        }
        if (character._name == "Slender")
            SlenderEffect.End();

        ArrayControl.instance.player.EnterNext();
    }
}

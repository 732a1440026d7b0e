/*
 * Chooses which of two overlapping sprites draws on top by swapping their sorting orders, either
 * directly or by passing an index and trigger to an animator.
 */
using UnityEngine;

public class SwapableAvatar : MonoBehaviour
{
    public SpriteRenderer spriteA;
    public SpriteRenderer spriteB;
    public Animator animator;

    void Start()
    {
        // Replaces any animator set in the inspector with the one on this GameObject.
        this.animator = this.GetComponent<Animator>();
    }

    public void ShowAvatar(bool showA)
    {
        this.spriteA.sortingOrder = showA ? 1 : 0;
        this.spriteB.sortingOrder = showA ? 0 : 1;
    }

    public void SwitchAvatar(int index)
    {
        this.animator.SetInteger("Index", index);
        this.animator.SetTrigger("Switched");
    }

    private void SwitchOrder(int index)
    {
        // Index 1 raises spriteB; any other value raises spriteA.
        if (index == 1)
        {
            this.spriteA.sortingOrder = 0;
            this.spriteB.sortingOrder = 1;
        }
        else
        {
            this.spriteA.sortingOrder = 1;
            this.spriteB.sortingOrder = 0;
        }
    }
}

/*
 * Scrolls background sprites leftward across the parent canvas, moving a current sprite and a next
 * sprite each frame. A sprite whose local x reaches minus the canvas width goes back to plus the
 * canvas width, and NextSprite changes which sprites are current and next.
 */
using UnityEngine;
public class ParallaxSystem : MonoBehaviour
{
    public Transform sprite0;
    public Transform sprite1;
    public Transform sprite2;

    public float speedModifier;

    private RectTransform currentCanvas;

    private Transform currentSprite;
    private Transform nextSprite;

    private void Awake()
    {
        currentCanvas = transform.parent.GetComponent<RectTransform>();
    }
    void Start()
    {
        // sprite0 starts where it was placed; sprite1 and sprite2 wait at the right edge.
        currentSprite = sprite0;
        nextSprite = sprite1;
        ResetSprite(sprite1);
        ResetSprite(sprite2);
    }

    void Update()
    {
        MoveSprite(currentSprite);

        MoveSprite(nextSprite);
    }

    private void NextSprite(Transform sprite)
    {
        // Resetting sprite0 makes sprite1 current and sprite2 next; resetting sprite1 makes
        // sprite2 current and sprite0 next.
        if (sprite == sprite0)
        {
            nextSprite = sprite2;
            currentSprite = sprite1;
        }
        else if (sprite == sprite1)
        {
            nextSprite = sprite0;
            currentSprite = sprite2;
        }        
        else if (currentSprite == sprite2)
        {
            nextSprite = sprite1;
            currentSprite = sprite0;
        }
    }


    private void MoveSprite(Transform sprite)
    {
        // The scroll speed is a constant 35 local units per second.
        float newSpeedModifier = 35;

        if (CheckSpritePosition(sprite))
        {
            sprite.Translate(-Vector3.right * newSpeedModifier * Time.deltaTime);
        }
        else
        {
            ResetSprite(sprite);
            NextSprite(sprite);
        }
    }



    private bool CheckSpritePosition(Transform sprite)
    {
        // With a canvas 800 wide, a sprite keeps moving until x reaches -800, then is reset to
        // 800.
        if (sprite.localPosition.x > -currentCanvas.rect.width)
        {
            return true;
        }

        return false;
    }

    private void ResetSprite(Transform sprite)
    {
        Vector3 initPos = new Vector2(currentCanvas.rect.width, 0);

        sprite.transform.localPosition = initPos;
    }
}

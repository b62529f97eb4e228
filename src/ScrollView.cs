/*
 * Makes a horizontal ScrollRect snap to the nearest of three pages: it is left alone during a
 * drag, and on release the closest page becomes the target that Update eases toward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    private ScrollRect rect;    
    private float targetPos;     
    private bool isDrag = false;
    private int index;  
    //三个页码的相对位置，最开始在左边，然后是中间，然后是右边 
    private float[] posArray = new float[3] { 0f, 0.5f, 1.0f };

    public void OnBeginDrag(PointerEventData eventData)
    {        
        isDrag = true;    
    }

    public void OnEndDrag(PointerEventData eventData)
    {       
        //拖拽完事了 
        isDrag = false;  
       //记录当前normalized  position，用它来确认当前我们看到的是哪个页面 
        Vector2 pos = rect.normalizedPosition;
        // For example, x 0.3 lies 0.3, 0.2 and 0.7 away, so the target is 0.5; on a tie the lower
        // index wins.
        float minDistance = Mathf.Abs(pos.x - posArray[0]);
        index = 0;
        for (int i = 0; i < posArray.Length; i++)
        {
            //计算哪个需要靠拢 
            float distance = Mathf.Abs(pos.x - posArray[i]);
            if (distance < minDistance)
            {
                minDistance = distance;
                index = i;
            }
        }
        //index就是我们看到的页面索引
        targetPos = posArray[index];  
    }    
    void Start()
    {
        rect = this.GetComponent<ScrollRect>();
    }
    void Update()
    {
        if (!isDrag)
        {         
            // Each frame covers deltaTime*4 of the remaining gap, about 7 percent at 60 fps.
            rect.horizontalNormalizedPosition = Mathf.Lerp(rect.horizontalNormalizedPosition,
            targetPos, Time.deltaTime*4 );      
        }
    }
}

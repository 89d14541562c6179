/*
 * Opens its own Text content as a URL when clicked. On start it logs the names of itself and its
 * children, plus the text of nodes named Title, Text or text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextUrl : MonoBehaviour, IPointerClickHandler
{
    void Awake()
    {
         // Cached once; without a Text component label stays null and clicks do nothing.
         label = this.GetComponent<Text>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (null != label)
        {
            Application.OpenURL(label.text);
            
        }
    }
    Text label;
    void Start()
    {
        // The array includes this transform, so the label's own object is logged as well.
        Transform[] transforms = transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("文本链接=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {

                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
            if (transforms[i].name == "Text")
            {

                Debug.Log(transforms[i].GetComponent<Text>().text);

            }
            if (transforms[i].name == "text")
            {

                Debug.Log(transforms[i].GetComponent<Text>().text);

            }
           
        }
     
    }
}

/*
 * Collects the user's name and email for the third step and shows the next button only while both
 * pass the check in Update. Update copies both texts every frame, and InitUser passes them to
 * NewUser.
 */
using UnityEngine;
using UnityEngine.UI;  

public class Step3Ctrl : MonoBehaviour
{
    public GameObject[] subSteps;
    public Text[] userData;

    public string name;
    public string email;
    public GameObject next;

	public LayoutElement[] a;
    // Use this for initialization
    void Start()
    {
        next.SetActive(false);
    }

    public void StepClick(int num)
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        subSteps[num].SetActive(true);
    }

    public void ResetStep()
    {
        foreach (GameObject go in subSteps)
        {
            go.SetActive(false);
        }
        subSteps[0].SetActive(true);
    }

    public void InitUser()
    {
        userPlayFlow_2.Instance.NewUser(name, email);
    }

    // Update is called once per frame
    void Update()
    {
        name = userData[0].text;
        email = userData[1].text;

        // The email must contain both "@" and ".com", so an address ending in ".org" keeps next
        // hidden.
        if (name.Length > 0 && email.Length > 0 && email.Contains("@") && email.Contains(".com"))
        {
            next.SetActive(true);
        }
        else
        {
            next.SetActive(false);
        }
    }
}

using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Holds only a back button that loads BeginScene.
    /// </summary>
    public class Manager1 : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }


        public void btnBack()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("BeginScene");
        }
    }

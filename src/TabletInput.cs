using UnityEngine;

/// <summary>
/// Ensures a TabletDisplayController exists on this object for GetReferences to find.
/// </summary>
[RequireComponent(typeof(TabletDisplayController))]
public class TabletInput : MonoBehaviour
{
    [SerializeField]
    private KeyCode m_cameraDisplayToggle = KeyCode.F12;

    /// <summary>
    /// Filled in the editor by Reset or the context menu, not at runtime.
    /// </summary>
    [SerializeField, HideInInspector]
    private TabletDisplayController m_tabletController;


    [ContextMenu("Get References For Script")] //accessible from contextual menu on script
    void GetReferences()
    {
        if (m_tabletController == null)
        {
            m_tabletController = GetComponent<TabletDisplayController>();
        }
    }

    //when the attached object is placed into the scene it will try and find these references.
    void Reset()
    {
        GetReferences();
    }

    // Update is called once per frame
    void Update()
    {
        // The null check covers the case where neither Reset nor the menu has filled the
        // reference.
        if (Input.GetKeyDown(m_cameraDisplayToggle) && m_tabletController != null)
        {
            m_tabletController.ToggleDisplay();
        }

    }
}

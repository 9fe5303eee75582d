// Replacement for the publisher framework's modality (popup) manager (the framework is not available here).
using System.Collections.Generic;
using TabTale;
using UnityEngine;

/// <summary>
/// Opens popups on the modals canvas: the handle's name is a prefab under Resources, which is
/// instantiated there with an AppModalView and activated. Keeps the open ones, shows the mask while
/// a masked one is open, and opens a waiting one once the others have closed.
/// </summary>
public class ModalityManager : IModalityManager
{
    private readonly List<AppModalView> m_Open = new List<AppModalView>();
    private readonly Queue<AppModalHandle> m_Waiting = new Queue<AppModalHandle>();
    private ModalsCanvas m_Canvas;

    public bool IsModalPresent
    {
        get
        {
            Prune();
            return m_Open.Count > 0;
        }
    }

    public void Add(AppModalHandle handle, bool onTop, bool closeOthers)
    {
        if (handle == null)
        {
            return;
        }
        if (closeOthers)
        {
            foreach (AppModalView view in new List<AppModalView>(m_Open))
            {
                if (view != null)
                {
                    view.Close();
                }
            }
        }
        if (!onTop && IsModalPresent)
        {
            m_Waiting.Enqueue(handle);
            return;
        }
        Open(handle);
    }

    internal void OnClosed(AppModalView view)
    {
        m_Open.Remove(view);
        Prune();
        UpdateMask();
        while (m_Open.Count == 0 && m_Waiting.Count > 0)
        {
            Open(m_Waiting.Dequeue());
        }
    }

    private void Open(AppModalHandle handle)
    {
        GameObject prefab = Resources.Load<GameObject>(handle.m_Name);
        if (prefab == null)
        {
            Debug.LogWarning("[ModalityManager] the prefab of popup '" + handle.m_Name + "' is missing; nothing opened");
            return;
        }

        ModalsCanvas canvas = GetCanvas();
        GameObject popup = Object.Instantiate(prefab) as GameObject;
        popup.name = handle.m_Name;
        popup.transform.SetParent(canvas.transform, false);
        AppModalView view = popup.GetComponent<AppModalView>();
        if (view == null)
        {
            view = popup.AddComponent<AppModalView>();
        }
        view.m_Manager = this;
        view.m_Handle = handle;
        m_Open.Add(view);
        UpdateMask();
        popup.SetActive(true);
    }

    private ModalsCanvas GetCanvas()
    {
        if (m_Canvas == null)
        {
            m_Canvas = Object.FindObjectOfType<ModalsCanvas>();
        }
        if (m_Canvas == null)
        {
            m_Canvas = ModalsCanvas.Create();
        }
        return m_Canvas;
    }

    private void Prune()
    {
        m_Open.RemoveAll(view => view == null);
    }

    private void UpdateMask()
    {
        if (m_Canvas == null || m_Canvas.mask == null)
        {
            return;
        }
        bool masked = false;
        foreach (AppModalView view in m_Open)
        {
            if (view != null && view.m_Handle != null && view.m_Handle.m_MaskType == IModalMaskType.Masked)
            {
                masked = true;
            }
        }
        m_Canvas.mask.SetActive(masked);
    }
}

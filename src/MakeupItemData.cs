/// <summary>
/// Describes one makeup item and the tool variants that paint with it. key builds a save and lookup
/// id from the owning category and the one-based position: a Cheek item at index 0 gives
/// "MU_Cheek_001". key therefore needs belongCategoryData set. ToolPath on a paint item is its icon
/// path. A tool item returns its own tool image path when one was given, and otherwise falls back
/// to the icon. The colour variant adds a fixed blend colour.
/// </summary>
public class MakeupItemData
{
	public MakeupCategoryTypeData belongCategoryData;
    public string iconPath;
    public string texturePath;
	public int index;
    public int textureIndex;

    public string key
    {
        get
        {
			return string.Format("MU_{0}_{1:D3}", belongCategoryData.type, index + 1);
        }
    }
}


public class MakeupItemData_Paint : MakeupItemData
{
    

    public MakeupItemData_Paint() : base() { }

    public virtual string ToolPath { get { return iconPath; } }
}

public class MakeupItemData_Tool : MakeupItemData_Paint
{
    string m_ToolImgPath;
    public MakeupItemData_Tool(string toolPath)
    {
        m_ToolImgPath = toolPath;
    }

    public override string ToolPath
    {
        get
        {
            if (!string.IsNullOrEmpty(m_ToolImgPath))
            {
                return m_ToolImgPath;

            }
            return base.ToolPath;
        }
    }
}

public class MakeupItemData_ToolColor : MakeupItemData_Tool
{
    UnityEngine.Color32 m_Color;

    public MakeupItemData_ToolColor(string toolPath, UnityEngine.Color32 color) : base(toolPath)
    {
        m_Color = color;
    }

    public UnityEngine.Color32 BlendColor { get { return m_Color; } }
}

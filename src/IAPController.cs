/// <summary>
/// A CnCController holding one setting, m_grantItemsVisual, which is on by default.
/// </summary>
public class IAPController : CnCController
{
    public bool m_grantItemsVisual = true;
}

/// <summary>
/// Shows and hides the map; the edition's map controller is made on the first show.
/// </summary>
public class MapUI
{
    public static MapUI Instance;

    MapController m_mapController;

    public MapUI()
    {
        Instance = this;
    }

    public void ShowMap()
    {
        if (m_mapController == null)
        {
            m_mapController = new CookyMapController();
        }
        m_mapController.Show();
    }

    public void HideMap()
    {
        m_mapController.Hide();
    }
}

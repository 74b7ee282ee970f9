/*
 * Each time it is enabled, shows a no-internet notice, the coin shop when APICom is connected, or
 * else a server notice while asking APICom to register.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;

public class TiendaCoins : MonoBehaviour
{

    public GameObject tienda;
    public GameObject avisoInet;
    public GameObject avisoServer;

    void OnEnable()
	{
		// Reachability only says a network route exists, not that the server answers, hence the
		// separate status check.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			tienda.SetActive(false);
			avisoInet.SetActive(true);
			avisoServer.SetActive(false);
		}
		else
		{
			if (APICom.instance.status == APICom.Status.Connected)
			{
				tienda.SetActive(true);
				avisoInet.SetActive(false);
				avisoServer.SetActive(false);
			}
			else
			{
				tienda.SetActive(false);
				avisoInet.SetActive(false);
				avisoServer.SetActive(true);
				APICom.instance.RegisterServer();
			}
		}
	}
}

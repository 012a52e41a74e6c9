/*
 * Drives a test screen for the GAAndroid analytics calls. Start turns on logging and starts a
 * tracker. OnGUI draws a left column of tracker, purchase and exception buttons, a right column of
 * view, event, timing and dispatch buttons, and a bottom row that loads scenes. Pausing or
 * quitting the app calls GAAndroid.Dispatch, and holding Home, Escape or Menu quits. Button sizes
 * and positions are recomputed from the screen size on every OnGUI pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GAAndroidUIManager : MonoBehaviour
{
	/// <summary>
	/// Flipped by the SendView button so that presses alternate between the Menu and Game views; it
	/// starts false, so the first press sends Menu.
	/// </summary>
	private bool isMenuPage = false;
	
	private void Update()
	{
		// GetKey is true on every frame the key is held, so each of the three keys calls
		// pressHardwareKey on each such frame.
		if(Input.GetKey(KeyCode.Home))	
		{
			pressHardwareKey();	
		}

		if(Input.GetKey(KeyCode.Escape))	
		{
			pressHardwareKey();	
		}

		if(Input.GetKey(KeyCode.Menu))	
		{
			pressHardwareKey();	
		}
	}

	private void pressHardwareKey()
	{
		Application.Quit();
	}
	
	private void Start()
	{
		GAAndroid.SetLogParam(true,true);
		GAAndroid.StartMutualTracker("UA-XXXXXXXX-X");
	}
	
	private void tracer(string msg)
	{
		Debug.Log(msg);	
	}
	
	void OnApplicationFocus(bool focus)
	{
	}
	
	void OnApplicationPause(bool pause)
	{
		// Dispatch runs only when the app goes into pause, not when it resumes.
		if(pause)
		{
			GAAndroid.Dispatch();   
		}
	}

    void OnApplicationQuit()
    {
        GAAndroid.Dispatch();
    }
	
	private void OnGUI()
	{
		float posX = 5;
		float posY = 5;
		// Buttons are a third of the screen width when it is at least 450, else a fixed 150; a
		// 900-wide screen gives 300.
		float buttonWidth = (Screen.width >= 450)?Screen.width /3:150 ;
		// Buttons are a ninth of the height when it is at least 230, else 20; a 720-high screen
		// gives 80, so the offset is 85.
		float buttonHeight = (Screen.height >= 230)?Screen.height /9:20 ;
		float offset = buttonHeight+5.0f;
		// Starting one offset above the top lets each button's posY += offset put the first button
		// at y = 5 and each later one an offset lower.
		posY -= offset;

        if (GUI.Button(new Rect(posX, posY += offset, buttonWidth, buttonHeight), "Start Tracker"))
        {
			    GAAndroid.StartMutualTracker("UA-XXXXXXXX-X");
        }

        if (GUI.Button(new Rect(posX, posY += offset, buttonWidth, buttonHeight), "Start Tracker 2 Accounts"))
        {
            string systemLanguage = Application.systemLanguage.ToString();
            switch (systemLanguage)
            {
                case "Russian":
                case "Ukrainian":
                case "Belarusian":
                case "Bulgarian":
                    GAAndroid.StartMutualTracker("UA-12345678-X", "UA-12345678-Y");
                    break;
                default:
                    GAAndroid.StartMutualTracker("UA-12345678-X", "UA-12345678-Y");
                    break;
            }
        }

		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "setDispatchPeriod 30"))
		{
			GAAndroid.setDispatchPeriod(30);
		}

        if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "sendSocial"))
            {
                string network = "Facebook";
                string socialAction = "Share";
                string target = "http://games.example/mobile-games/";
                GAAndroid.sendSocial(network, socialAction, target);
            }
		
        if (GUI.Button(new Rect(posX, posY += offset, buttonWidth, buttonHeight), "purchaseCompleted"))
		{
			// Int Range excludes its maximum, so the whole part is 1 to 23 and the cents 00 to 99;
			// 7 and 5 give "7.05". The same string is the order total and the item price.
			var price = UnityEngine.Random.Range(1, 24).ToString()+"."+UnityEngine.Random.Range(0, 100).ToString("00");
			string[] productSkus = {"test1", "test2","test3","test4"};
			string[] productNames = {"test1 Name", "test2 Name","test3 Name","test4 Name"};
			// The index is 0 to 3, valid for both four-entry arrays.
			int productIndex = UnityEngine.Random.Range(0, productSkus.Length);

			Dictionary<string, string> transaction = new Dictionary<string, string>();
			transaction.Add("TransactionId",  "12345678901234567890.123456789012345"+UnityEngine.Random.Range(100, 999));
			transaction.Add("OrderTotal", price ); //required
			
			transaction.Add("Affiliation", "Google Play"); //required
			transaction.Add("TotalTax", "0");
			transaction.Add("TotalShippingCost", "0");
			transaction.Add("CurrencyCode", "USD"); // "max_length": 10,

			Dictionary<string, string> item = new Dictionary<string, string>();
			item.Add("SKU",  productSkus[productIndex]);
			item.Add("ProductName",  productNames[productIndex]);
			item.Add("ProductPrice", price ); //required
			item.Add("ProductQuantity", "1");
			item.Add("ProductCategory", "category");

			GAAndroid.purchaseCompleted(transaction, item);
		}
		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "send Exception"))
		{
			// Dividing by a zero variable throws at run time, and the catch turns it into a
			// sendException report.
			try {
				var x = 0;
				var y = 5 / x;
			} catch {
				GAAndroid.sendException("Test Exception");
			}
		}

		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "getVersion"))
		{

			GAAndroid.getVersion();
		}


		// The right column sits 5 pixels from the right edge and restarts from the same top
		// position as the left column.
		posX = Screen.width-buttonWidth-5;
		posY = 5;
		posY -= offset;	
		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "SendView"))
		{
			isMenuPage = !isMenuPage;
			
			if(isMenuPage)
			{
				GAAndroid.SendView("Menu");
			}
			else
			{
				GAAndroid.SendView("Game");
			}
		}
		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "SendEvent"))
		{
			GAAndroid.SendEvent("hardware", "press_button", "back_button");
		}
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "SendEvent Value"))
		{
			// Примитивный дубль: не используйте такие названия в продакшине
			GAAndroid.SendEvent("play_page", "Label", "next_level", UnityEngine.Random.Range(1, 20));
		}

		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "SendTiming"))
		{
			// Примитивный дубль: не используйте такие названия в продакшине
			GAAndroid.SendTiming("Menu_duration", UnityEngine.Random.Range(1, 1000000));
		}
		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "SendTiming Name + Label"))
		{
			// Примитивный дубль: не используйте такие названия в продакшине
			GAAndroid.SendTiming("Level_duration", UnityEngine.Random.Range(1, 1000000),"Level", UnityEngine.Random.Range(1, 20).ToString() );
		}
		
		if(GUI.Button(new Rect(posX, posY+=offset, buttonWidth, buttonHeight), "Dispatch"))
		{
			GAAndroid.Dispatch();
		}
		
		posX = 5;
		// posY uses the height before it grows by 5, so the taller bottom buttons end 5 pixels
		// above the bottom edge; 300 by 80 columns give 290 by 85 here.
		posY = Screen.height-buttonHeight-10;
		buttonWidth-= 10;
		buttonHeight+= 5;
		
		if(GUI.Button(new Rect(posX, posY, buttonWidth, buttonHeight), "IABTestScene"))
		{
			// Операции с покупками
			Application.LoadLevel("IABTestScene");
		}	
		
		// The middle button is centred using the narrowed width.
		posX = Screen.width/2-buttonWidth/2;
		if(GUI.Button(new Rect(posX, posY, buttonWidth, buttonHeight), "GAAndroidTestScene"))
		{
			// Трекинг событий
			Application.LoadLevel("GAAndroidTestScene");
		}	
		
		posX = Screen.width-buttonWidth-5;
		if(GUI.Button(new Rect(posX, posY, buttonWidth, buttonHeight), "Menu"))
		{
			Application.LoadLevel("menu");
		}	
	}	
}

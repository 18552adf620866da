/*
 * Shows a localized app-rating prompt and decides, from values kept in PlayerPrefs, whether the
 * button that opens it stays visible. Awake takes the system language, Start writes all labels for
 * it and then runs the gating checks, and setLanguage steps through a fixed cycle of languages and
 * reruns Start so the labels refresh. In the scene named PrePostAd, the panel opens straight away
 * when the global variable object reports a post-ad visit, and afterwards any close or rate action
 * quits the app. deactivateRating logs an analytics event, marks the post-ad prompt as done and
 * routes a rate action to Clicked, which opens the store page.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class RateItNow : MonoBehaviour
{
	
	/// <summary>
	/// myPanel is the prompt shown by activateRating, okButton and rateButton are hidden when it
	/// closes, startButton is what the checks in Start hide, and myEventSystem is only switched on
	/// in the post-ad path and may be left unassigned.
	/// </summary>
	public GameObject myPanel,okButton,rateButton,startButton,myEventSystem;
	/// <summary>
	/// Overwritten by Start for the current language; when the language matches no block, they keep
	/// whatever text they already had.
	/// </summary>
	public Text textTop, textStar, text1, text2, text3, text4, text5, ok, rateIt; 
	/// <summary>
	/// Added to the time of the first run to form the deadline before which startButton is hidden.
	/// It only affects the saved deadline while kcStartTime is empty, so changing it later does not
	/// move an existing deadline.
	/// </summary>
	public double waitMinutes = 15;
	/// <summary>
	/// When true, Start fills the labels but skips every PlayerPrefs check, so Start never hides
	/// startButton.
	/// </summary>
	public bool test; // if you test it, this is set to true
	/// <summary>
	/// Gates every Debug.Log call in this class.
	/// </summary>
	public bool debugOn;
	/// <summary>
	/// Clears the deadline, the post-ad flag and the stored stars at the start of Start; the nma
	/// key is left alone.
	/// </summary>
	public bool testResetPlayerprefs;

	/// <summary>
	/// Unknown until Awake stores the system language; Unknown is also the step in setLanguage's
	/// cycle where no label block applies.
	/// </summary>
	private SystemLanguage mylanguage = SystemLanguage.Unknown;

	private bool postAdMode; // at the start of the game you want to wait longer - on postad you want to have the rating every time
	private bool dieApp; // thats a hack. if someone spam-clicks the LaterButton, the NextLevel-Coroutine is starting a couple of times. One of the later scenes is not right - but thats caused by this....

	void Awake()
	{
		mylanguage = Application.systemLanguage;
	}

	/// <summary>
	/// Advances mylanguage one step through a fixed cycle, from Unknown through English, German and
	/// the rest to ChineseTraditional and back to Unknown, then reruns Start. A system language
	/// outside the cycle, such as Dutch, matches no branch and stays as it is. Because Start never
	/// turns startButton back on, the rerun can only hide it, and the PrePostAd path and deadline
	/// check run again.
	/// </summary>
	public void setLanguage()
	{
		if (mylanguage == SystemLanguage.Unknown) {
			mylanguage = SystemLanguage.English;
		} else if (mylanguage == SystemLanguage.English) {
			mylanguage = SystemLanguage.German;
		} else if (mylanguage == SystemLanguage.German) {
			mylanguage = SystemLanguage.Italian;
		} else if (mylanguage == SystemLanguage.Italian) {
			mylanguage = SystemLanguage.Spanish;
		}  else if (mylanguage == SystemLanguage.Spanish) {
			mylanguage = SystemLanguage.Russian;
		}  else if (mylanguage == SystemLanguage.Russian) {
			mylanguage = SystemLanguage.French;
		}  else if (mylanguage == SystemLanguage.French) {
			mylanguage = SystemLanguage.Vietnamese;
		}  else if (mylanguage == SystemLanguage.Vietnamese) {
			mylanguage = SystemLanguage.Turkish;
		}  else if (mylanguage == SystemLanguage.Turkish) {
			mylanguage = SystemLanguage.Thai;
		}  else if (mylanguage == SystemLanguage.Thai) {
			mylanguage = SystemLanguage.Swedish;
		}  else if (mylanguage == SystemLanguage.Swedish) {
			mylanguage = SystemLanguage.Romanian;
		}  else if (mylanguage == SystemLanguage.Romanian) {
			mylanguage = SystemLanguage.Portuguese;
		}  else if (mylanguage == SystemLanguage.Portuguese) {
			mylanguage = SystemLanguage.Polish;
		}  else if (mylanguage == SystemLanguage.Polish) {
			mylanguage = SystemLanguage.Japanese;
		}  else if (mylanguage == SystemLanguage.Japanese) {
			mylanguage = SystemLanguage.Indonesian;
		}  else if (mylanguage == SystemLanguage.Indonesian) {
			mylanguage = SystemLanguage.Hungarian;
		}  else if (mylanguage == SystemLanguage.Hungarian) {
			mylanguage = SystemLanguage.Finnish;
		}  else if (mylanguage == SystemLanguage.Finnish) {
			mylanguage = SystemLanguage.Arabic;
		}  else if (mylanguage == SystemLanguage.Arabic) {
			mylanguage = SystemLanguage.ChineseTraditional;
		}  else if (mylanguage == SystemLanguage.ChineseTraditional) {
			mylanguage = SystemLanguage.Unknown;
		}

		Start();
	}

	// Use this for initialization
	void Start ()
	{
		// Runs before the gating so the checks below see the cleared keys; kcStartTime is then
		// written again with a fresh deadline.
		if (testResetPlayerprefs) {
			PlayerPrefs.DeleteKey ("kcRatingPostad");
			PlayerPrefs.DeleteKey ("kcStartTime");
			PlayerPrefs.DeleteKey ("kcstars");
		}


		// English
		if (mylanguage == SystemLanguage.English) {
			// Each block sets the same nine labels; the blocks are separate ifs, and at most one
			// matches because mylanguage holds one value.
			textTop.text = "HOW DO YOU LIKE THIS APP?\nRATE IT NOW!";
			textStar.text = "CLICK ON THE STARS.";
			text1.text = "Ohh, we will do our best to make it better! Thank you.";
			text2.text = "Hmm, we will make it better! Thank you.";
			text3.text = "Ok, thank you. Stay tuned for updates!";
			text4.text = "Oh, thank you for your positive rating!";
			text5.text = "Ohh, thank you!\nThat makes us really happy!!";
			ok.text = "OK";
			rateIt.text = "RATE APP";
		}

		// Deutsch
		if (mylanguage == SystemLanguage.German) {
			textTop.text = "WIE GEFÄLLT DIR DIESE APP?\nBEWERTE SIE JETZT!";
			textStar.text = "KLICKE AUF DIE STERNE.";
			text1.text = "Ohh, wir werden unser Bestes geben, um es besser zu machen! Vielen Dank.";
			text2.text = "Hmm, wir werden sie verbessern! Vielen Dank!";
			text3.text = "OK danke. Bleib dran für weitere Updates!";
			text4.text = "Vielen Dank für deine positive Bewertung!";
			text5.text = "Danke, danke!\nDas freut uns sehr!!";
			ok.text = "OK";
			rateIt.text = "BEWERTEN";
		}

		// Ital
		if (mylanguage == SystemLanguage.Italian) {
			textTop.text = "COME TI PIACE QUESTA APP?\nVOTA ORA!";
			textStar.text = "CLICCA SULLE STELLE.";
			text1.text = "Ohh, faremo del nostro meglio per renderla migliore! Grazie mille.";
			text2.text = "Hmm, lo miglioreremo! Grazie mille!";
			text3.text = "OK grazie, faremo ulteriori aggiornamenti!";
			text4.text = "Grazie per il tuo voto positivo!";
			text5.text = "Grazie, grazie!\nSiamo molto felici!!";
			ok.text = "OK";
			rateIt.text = "VOTA APP";
		}

		// Espa
		if (mylanguage == SystemLanguage.Spanish) {
			textTop.text = "¿CÓMO TE GUSTA ESTA APLICACIÓN?\n¡VOTA AHORA!";
			textStar.text = "HAGA CLIC EN LAS ESTRELLAS";
			text1.text = "Ohh, haremos todo lo posible para mejorarlo. Muchas gracias.";
			text2.text = "Hmm, la mejoraremos.¡Muchas gracias!";
			text3.text = "OK gracias, estad atentos para más actualizaciones!";
			text4.text = "¡Gracias por su voto positivo!";
			text5.text = "¡Gracias, gracias!\n¡Estamos muy felices!";
			ok.text = "OK";
			rateIt.text = "VOTA APP";
		}

		// Fren
		if (mylanguage == SystemLanguage.French) {
			textTop.text = "COMMENT L'APPLICATION TE PLAIT?\nVOTE MAINTENANT!";
			textStar.text = "CLIQUE SUR LES ETOILES";
			text1.text = "Ohh, nous ferons tout notre possible pour l’améliorer. Merci beaucoup.";
			text2.text = "Hmm, nous allons l'améliorer. Merci beaucoup!";
			text3.text = "OK merci, nous ferons plus de mises à jour!";
			text4.text = "Merci pour ton vote positif!";
			text5.text = "Merci, merci!\nNous sommes très heureux!";
			ok.text = "OK";
			rateIt.text = "VOTE APP";
		}

		// Russian
		if (mylanguage == SystemLanguage.Russian) {
			textTop.text = "ТЕБЕ ПОНРАВИЛОСЬ ЭТО ПРИЛОЖЕНИЕ?\nОЦЕНИ ЕГО СЕЙЧАС!";
			textStar.text = "НАЖМИ НА ЗВЕЗДЫ.";
			text1.text = "О-о-о, мы постараемся изо всех сил сделать его лучше! Спасибо.";
			text2.text = "Хм, мы сделаем его лучше! Спасибо.";
			text3.text = "Спасибо. Следи за новостями!";
			text4.text = "О, спасибо за хорошую оценку!";
			text5.text = "О, спасибо!\nМы действительно счастливы!";
			ok.text = "OK";
			rateIt.text = "ОЦЕНИТЬ";
		}


		// Vietnami
		if (mylanguage == SystemLanguage.Vietnamese) {
			textTop.text = "BẠN THÍCH ỨNG DỤNG NÀY CHỨ?\nHÃY ĐÁNH GIÁ NGAY!";
			textStar.text = "NHẤN VÀO NGÔI SAO.";
			text1.text = "Ôi, chúng tôi sẽ nỗ lực hết sức để giúp ứng dụng trở nên tốt hơn! Xin cảm ơn.";
			text2.text = "Hmm, chúng tôi sẽ làm cho ứng dụng trở nên tốt hơn! Cảm ơn bạn.";
			text3.text = "Cảm ơn bạn nhé. Hãy chờ đón các bản cập nhật!";
			text4.text = "Ôi, cảm ơn đánh giá tích cực của bạn nhé!";
			text5.text = "Cảm ơn bạn nhiều! Chúng tôi thật sự hạnh phúc vì điều đó!!";
			ok.text = "OK";
			rateIt.text = "ĐÁNH GIÁ";
		}

		// Turkish
		if (mylanguage == SystemLanguage.Turkish) {
			textTop.text = "UYGULAMAYI BEĞENDİN Mİ?\nŞİMDİ DEĞERLENDİR!";
			textStar.text = "YILDIZLARA TIKA";
			text1.text = "Ohh, daha iyisi için elimizden gelenin en iyisini yapacağız! Teşekkür ederiz.";
			text2.text = "Hımm, daha iyisini yapacağız! Teşekkür ederiz.";
			text3.text = "Tamam, teşekkür ederiz. Güncellemeler için bizi takip et!";
			text4.text = "Oh, pozitif değerlendirme için teşekkür ederiz!";
			text5.text = "Ohh, teşekkür ederiz! Bu bizi gerçekten mutlu etti!!";
			ok.text = "Tamam";
			rateIt.text = "DEĞERLENDİR";
		}

		// Thai
		if (mylanguage == SystemLanguage.Thai) {
			textTop.text = "คุณชอบแอปนี้มากน้อยเพียงใด?\nให้คะแนนตอนนี้เลย!";
			textStar.text = "คลิกที่ดวงดาว";
			text1.text = "โอ้ เราจะพยายามอย่างเต็มที่เพื่อให้แอปดีขึ้น! ขอบคุณ";
			text2.text = "อืม เราจะทำให้แอปดีขึ้น! ขอบคุณ";
			text3.text = "โอเค ขอบคุณ โปรดติดตามอัปเดต!";
			text4.text = "โอ้ ขอบคุณสำหรับการให้คะแนนดี ๆ!";
			text5.text = "โอ้โห ขอบคุณมาก!\nมันทำให้เรามีความสุขมากจริง ๆ!!";
			ok.text = "ตกลง";
			rateIt.text = "ให้คะแนนแอป";
		}

		// Swedis
		if (mylanguage == SystemLanguage.Swedish) {
			textTop.text = "GILLAR DU DEN HÄR APPEN?\nBETYGSÄTT DEN NU!";
			textStar.text = "KLICKA PÅ STJÄRNORNA";
			text1.text = "Oh, vi ska göra vårt bästa för att den ska bli bättre! Tack.";
			text2.text = "Hmm, vi ska förbättra den! Tack.";
			text3.text = "Ok, tack. Håll koll på uppdateringar!";
			text4.text = "Åh, tack för ditt positiva betyg!";
			text5.text = "ÅH, TACK!\nDet gör oss så glada!";
			ok.text = "OK";
			rateIt.text = "BETYGSÄTT";
		}

		// Romanian
		if (mylanguage == SystemLanguage.Romanian) {
			textTop.text = "CUM VĂ PARE ACEASTĂ APLICAȚIE?\nEVALUAȚI-O ACUM!";
			textStar.text = "APĂSAȚI PE STELE.";
			text1.text = "Oh, ne vom strădui să o îmbunătățim! Mulțumim.";
			text2.text = "Mda, o vom îmbunătăți! Mulțumim.";
			text3.text = "OK, vă mulțumim. Nu ratați actualizările!";
			text4.text = "Oh, vă mulțumim pentru evaluarea pozitivă!";
			text5.text = "Oh, vă mulțumim!\nAsta ne bucură nespus!!";
			ok.text = "OK";
			rateIt.text = "EVALUAȚI";
		}

		// Portuguese
		if (mylanguage == SystemLanguage.Portuguese) {
			textTop.text = "GOSTOU DESTE APP?\nAVALIE AGORA!";
			textStar.text = "CLIQUE NAS ESTRELAS.";
			text1.text = "Ah, faremos o máximo para deixá-lo ainda melhor! Obrigado.";
			text2.text = "Hmm, vamos melhorá-lo! Obrigado.";
			text3.text = "OK, obrigado. Aguarde as atualizações!";
			text4.text = "Ah, obrigado pela avaliação positiva!";
			text5.text = "Aaah, obrigado!\nIsso nos deixa muito felizes!!";
			ok.text = "OK";
			rateIt.text = "AVALIAR";
		}

		// Polish
		if (mylanguage == SystemLanguage.Polish) {
			textTop.text = "JAK CI SIĘ PODOBA NASZA APLIKACJA?\nOCEŃ JĄ JUŻ TERAZ!";
			textStar.text = "KLIKNIJ NA GWIAZDKI.";
			text1.text = "Oh, zrobimy, co w naszej mocy, żeby ją ulepszyć! Dziękujemy.";
			text2.text = "Hmm, ulepszymy ją! Dziękujemy.";
			text3.text = "Okej, dzięki. Wyczekuj aktualizacji!";
			text4.text = "Oh, dziękujemy za pozytywna ocenę!";
			text5.text = "Ohh, dziękujemy!\nBardzo nas to cieszy!!";
			ok.text = "OK";
			rateIt.text = "OCEŃ";
		}

		// Japanese
		if (mylanguage == SystemLanguage.Japanese) {
			textTop.text = "このアプリについてどう思いますか？\n今すぐ評価をお願いします！";
			textStar.text = "星をクリックしてください。";
			text1.text = "はい、改善のために最善を尽くします！\nありがとうございました。";
			text2.text = "アプリを改善させます！ありがとうございました。";
			text3.text = "はい、ありがとうございました。アップデートにご期待ください！";
			text4.text = "良い評価をいただきありがとうございました！";
			text5.text = "本当にありがとうございました！\nとっても嬉しいです！";
			ok.text = "OK";
			rateIt.text = "アプリを評価";
		}

		// Indonesian
		if (mylanguage == SystemLanguage.Indonesian) {
			textTop.text = "SEBERAPA SUKA KAMU DENGAN APLIKASI INI? NILAI SEKARANG!";
			textStar.text = "KLIK PADA BINTANG.";
			text1.text = "Ohh, kami akan melakukan yang terbaik untuk menjadikan aplikasi ini lebih baik! Terima kasih.";
			text2.text = "Hmm, kami akan menjadikan aplikasi ini lebih baik! Terima kasih.";
			text3.text = "Ok, terima kasih. Nantikan pembaruannya!";
			text4.text = "Oh, terima kasih atas penilaian positifmu!";
			text5.text = "Ohh, terimakasih!\nItu membuat kami sangat senang!!";
			ok.text = "OK";
			rateIt.text = "NILAI APP";
		}

		// Hungarian
		if (mylanguage == SystemLanguage.Hungarian) {
			textTop.text = "HOGY TETSZIK AZ ALKALMAZÁSUNK?\nÉRTÉKELD MOST!";
			textStar.text = "KATTINTS A CSILLAGOKRA.";
			text1.text = "Sajnáljuk, mindent megteszünk, hogy még jobbá tegyük. Köszönjük!";
			text2.text = "Hmm, gondoskodunk róla, hogy még jobb legyen! Köszönjük!";
			text3.text = "Rendben, köszönjük! Maradj velünk az újdonságokért!";
			text4.text = "Hű, köszönjük a pozitív értékelést!";
			text5.text = "Hűha, köszönjük! Igazán boldoggá tettél most minket!";
			ok.text = "OK";
			rateIt.text = "ÉRTÉKELÉSE";
		}

		// Finnish
		if (mylanguage == SystemLanguage.Finnish) {
			textTop.text = "TYKKÄÄTKÖ TÄSTÄ SOVELLUKSESTA?\nARVOSTELE SE NYT!";
			textStar.text = "NAPSAUTA TÄHTIÄ.";
			text1.text = "Voi, teemme kaikkemme parantaaksemme sovellusta! Kiitos.";
			text2.text = "Hmm, teemme siitä vielä paremman! Kiitos.";
			text3.text = "Ok, kiitos. Päivityksiä on tuloillaan!";
			text4.text = "Voi, kiitos positiivisesta arviostasi!";
			text5.text = "Voi, kiitos paljon! Tämä tekee meidät todella onnellisiksi!!";
			ok.text = "OK";
			rateIt.text = "ARVIOI";
		}

		// ChineseTraditional
		if (mylanguage == SystemLanguage.ChineseTraditional) {
			textTop.text = "您喜歡這款應用嗎？\n請立即給它打分吧！";
			textStar.text = "在星等標記上按下滑鼠。";
			text1.text = "噢，我們會盡力讓它變得更好！\n謝謝。";
			text2.text = "嗯，我們會讓它變得更好！\n謝謝。";
			text3.text = "好的，謝謝。請隨時關注更新！";
			text4.text = "噢，感謝您的積極評價！";
			text5.text = "噢，謝謝！這真的讓我們很高興！";
			ok.text = "確認";
			rateIt.text = "評價應用";
		}
		// Arabic
		if (mylanguage == SystemLanguage.Arabic) {
			textTop.text = "ما مدى إعجابك بهذا التطبيق؟ يرجى تقييمه الآن!";
			textStar.text = "نقر على النجوم.";
			text1.text = "وه، سنبذل قصارى جهدنا لجعله أفضل! شكراً لك.";
			text2.text = "همم، سنجعله أفضل! شكرا لك.";
			text3.text = "حسناً, شكراً لك. ترقب التحديثات!";
			text4.text = "أوه, نشكرك على تقييمك الإيجابي!";
			text5.text = "أوهه, شكرا لك! هذا يجعلنا سعداء حقاً!!";
			ok.text = "حسناً";
			rateIt.text = "ما مدى";
		}

		// From here the code only hides startButton, deactivates this object or opens the panel;
		// nothing here shows startButton.
		if (!test) {
			
			// if you rated already - this will ofcourse never called again
			if (PlayerPrefs.GetInt ("kcstars", 0) > 0) {

				//Don't ask again, cause he/she already rated!
				if (debugOn) {
					Debug.Log ("Rating: Stars already set");
				}
				// No return here, so the later checks still run, and the post-ad path can still
				// open the panel for a player with stars stored.
				startButton.SetActive (false);
			}

			// if they disabled all the ads - this must not be called
			if (PlayerPrefs.GetInt ("nma", 0) > 0) {
				if (debugOn) {
					Debug.Log ("Rating: No more ads.... also no more ratings.");
				}
				// Returning skips the PrePostAd path and the deadline, so with nma set kcStartTime
				// is not written on this run.
				startButton.SetActive (false);
				return;
			}


			// if its the game starts - don't ask for rating!
			if (SceneManager.GetActiveScene ().name == "PrePostAd") {
				if (debugOn) {
					Debug.Log ("Rating: You are in the prepostad scene - should I ask for rating?");
				}
				// deactivateRating sets kcRatingPostad to 1, so once the player closes the post-ad
				// prompt this branch is skipped.
				if (PlayerPrefs.GetInt ("kcRatingPostad", 0) == 0) {
					GameObject myGV = GameObject.Find ("_KC Global Variable - do not destroy");
					// Stays empty when the global object is not found.
					string postpread = string.Empty;
					if (myGV) {
						postpread = GameObject.Find ("_KC Global Variable - do not destroy").GetComponent<GlobalVariables> ().global_postpread;
						if (debugOn) {
							Debug.Log ("Rating: It's a " + postpread);
						}
					}

					// Exact, case-sensitive comparison; any other value, including the empty one,
					// falls through to deactivating this object.
					if (postpread == "postad") {
						if (debugOn) {
							Debug.Log ("Rating: You are in the prepostad scene - and this is the POSTAD.");
						}
						startButton.SetActive (false);
						// Makes deactivateRating and Clicked quit the app afterwards.
						postAdMode = true;

						if (myEventSystem != null) {
							myEventSystem.SetActive (true);
						}
						activateRating();

						// Skips the deactivation and the deadline code below.
						return;
					}
				}
				// Reached when the post-ad prompt was already closed or this is not a post-ad
				// visit. SetActive(false) does not end Start, so the deadline code below still
				// runs and may write kcStartTime.
				gameObject.SetActive (false);
			}

			//set the time if its empty
			if (PlayerPrefs.GetString ("kcStartTime") == string.Empty) {
				if (debugOn) {
					Debug.Log ("Rating: No time set, setting it.");
				}

				PlayerPrefs.SetString ("kcStartTime", DateTime.Now.AddMinutes (waitMinutes).Ticks.ToString ());
			}

			//Check if we have to activate rating
			if (debugOn) {
				Debug.Log ((DateTime.Now.AddMinutes (waitMinutes).Ticks.ToString ()) + "   " + long.Parse (PlayerPrefs.GetString ("kcStartTime")));
			}

			// Example: with waitMinutes 15 and a first run at 10:00, the ticks for 10:15 are
			// stored; a Start at 10:05 compares lower and hides startButton, one at 10:20 leaves
			// it alone. DateTime.Now is local time, so a clock change shifts this.
			if (DateTime.Now.Ticks < long.Parse (PlayerPrefs.GetString ("kcStartTime"))) {
				if (debugOn) {
					Debug.Log ("Rating: Time now still deeper than the saved value");
				}
				startButton.SetActive (false);
			}
		}
	}

	// this is, when they click on any star
	public void Clicked ()
	{
		// Opens the store page through a market: URL built from the bundle identifier; outside
		// post-ad mode the app keeps running.
		Application.OpenURL ("market://details?id=" + Application.bundleIdentifier);
		if (debugOn) {
			Debug.Log("Rating: Clicked:market://details?id=" + Application.bundleIdentifier);
		}
		if (postAdMode) {
			if (debugOn) {
				Debug.Log ("quitting");
			}
			StartCoroutine (QuitWait ());
		}

	}

	/// <summary>
	/// Waits one second of scaled game time, then quits. dieApp is set before the wait, so further
	/// calls during that second end at once and only one quit is scheduled.
	/// </summary>
	IEnumerator QuitWait ()
	{
		if (!dieApp) {
			if (debugOn) {
				Debug.Log ("quitting in 1 second");
			}
			dieApp = true;
			yield return new WaitForSeconds (1f);
			Application.Quit ();
		}
	}


	/// <summary>
	/// Only shows the panel; it changes neither startButton nor any PlayerPrefs key.
	/// </summary>
	public void activateRating ()
	{
		myPanel.SetActive (true);
	}

	/// <summary>
	/// Closes the prompt for any logType, logs it, and sets kcRatingPostad. Only the value "rate"
	/// leads to Clicked; in post-ad mode every other value still quits through QuitWait.
	/// </summary>
	public void deactivateRating (string logType)
	{
		myPanel.SetActive (false);
		okButton.SetActive (false);
		rateButton.SetActive (false);

		// A value above zero adds a stars field to the event; zero or a missing key sends only the
		// button.
		int stars = PlayerPrefs.GetInt ("kcstars", 0);
		if (stars > 0) {
			Analytics.CustomEvent ("rating", new Dictionary<string, object> {
				{ "button", logType },
				{ "stars", stars }
			});
		} else {
			Analytics.CustomEvent ("rating", new Dictionary<string, object> {
				{ "button", logType } });
		}

		// Written on every close, also outside the PrePostAd scene.
		PlayerPrefs.SetInt ("kcRatingPostad", 1);
		if (postAdMode) {
			if (logType == "rate") {
				if (debugOn) {
					Debug.Log ("Application quitting 1 - postAdMode: " + postAdMode);
				}
				// Clicked opens the store and, with postAdMode true, starts QuitWait itself.
				Clicked ();
			} else {
				if (debugOn) {
					Debug.Log ("Application quitting 2 - postAdMode: " + postAdMode);
				}
				StartCoroutine (QuitWait ());
			}

		} else {
			// Without stored stars, startButton stays, so the player can open the prompt again.
			if (stars > 0) {
				startButton.SetActive (false);
			}

			if (logType == "rate") {
				if (debugOn) {
					Debug.Log ("Application quitting 1 - postAdMode: " + postAdMode);
				}
				// Clicked opens the store without quitting, because postAdMode is false.
				Clicked ();
			}
		}
	}
}

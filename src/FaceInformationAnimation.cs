/*
 * Plays a staged intro animation on NGUI widgets, advancing one step per frame from Update, then
 * hands over to InitMain to activate the next scene. Start hides every widget. Update fades in the
 * point container, fills the line sprites, then shows the eye graphics and info. After a 0.42
 * second coroutine wait it sets isHidePoint, which fades the points out and plays the glasses
 * graphics and two info panels, each followed by its own wait. The bool fields record finished
 * stages, and an InitMain component must sit on the same GameObject.
 */
using UnityEngine;
using System.Collections;

public class FaceInformationAnimation : MonoBehaviour {
	public GameObject PointContainer;
	public GameObject[] runLineArray;

	public GameObject glassesTexture;
	public GameObject EyeContainer;
	public GameObject GlassesContainer;

	public UISprite RightEye;
	public UISprite LeftEye;
	public UISprite E_Sprite01;
	public UISprite E_Sprite02;
	public UISprite E_Info;

	public UISprite G_Point;
	public UISprite G_Sprite01;
	public UISprite G_Sprite02;
	public UISprite G_Sprite03;
	public UISprite G_Info01;
	public UISprite G_Info02;

	InitMain initMain;
	bool isEndPoint = false;
	bool isHidePoint = false;
	bool isGlassesInfo01 = false;
	bool isGlassesInfo02 = false;
	bool isEndAnimation = false;


	bool isReadAsync = false;


	// Use this for initialization
	void Start () {
		initMain = gameObject.GetComponent<InitMain>();
		PointContainer.gameObject.SetActive(true);
		//隱藏文字資訊
		PointContainer.GetComponent<UIWidget>().alpha = 0;
		//關閉線條顯示
		for (int i = 0; i < runLineArray.Length; i++) {
			runLineArray[i].GetComponent<UISprite>().fillAmount = 0;
		}
		//隱藏眼鏡
		glassesTexture.GetComponent<UITexture>().color = new Color(1,1,1,0);

		EyeContainer.GetComponent<UIWidget>().alpha = 0;
		RightEye.color = new Color(1,1,1,0);
		LeftEye.color = new Color(1,1,1,0);
		E_Sprite01.color = new Color(1,1,1,0);
		E_Sprite02.fillAmount = 0;
		E_Info.gameObject.SetActive(false);

		G_Point.gameObject.SetActive(false);
		G_Sprite01.fillAmount = 0;
		G_Sprite01.gameObject.SetActive(false);
		G_Sprite02.fillAmount = 0;
		G_Sprite02.gameObject.SetActive(false);
		G_Sprite03.fillAmount = 0;
		G_Sprite03.gameObject.SetActive(false);
		G_Info01.gameObject.SetActive(false);
		G_Info02.gameObject.SetActive(false);
	}




	// Update is called once per frame
	void Update () {
		if(!isEndAnimation){
			if(PointContainer.gameObject.activeSelf){
				if(!isEndPoint){
					StartPointEvent();
				}
				// The lines start only after the container alpha reaches 1; once isEndPoint is
				// set, this branch keeps running whatever the alpha becomes.
				if(PointContainer.GetComponent<UIWidget>().alpha >= 1 || isEndPoint){
					for(int i = 0; i < runLineArray.Length; i++){
						UISprite lineSprite = runLineArray[i].gameObject.GetComponent<UISprite>();
						if(lineSprite != null){
							if(lineSprite.fillAmount < 1){
								// runEvent adds its step with no clamp, so at 0.25 a line goes 0,
								// 0.25, 0.5, 0.75, 1 and is full after four frames, while a 0.32
								// step from 0 ends at 1.28.
								lineSprite.fillAmount = runEvent(lineSprite.fillAmount, 0.25f);
							}
						}
					}
					// The eye stage waits only on the last line; every line gets the same step
					// each frame, so they fill together.
					if(runLineArray[runLineArray.Length - 1].gameObject.GetComponent<UISprite>().fillAmount >= 1){
						if(EyeContainer.GetComponent<UIWidget>().alpha < 1){
							EyeContainer.GetComponent<UIWidget>().alpha = runEvent(EyeContainer.GetComponent<UIWidget>().alpha, 0.12f);
						}else{
							RightEye.color = new Color(1,1,1,runEvent(RightEye.color.a, 0.32f));
							LeftEye.color = new Color(1,1,1,runEvent(LeftEye.color.a, 0.32f));
						}
						if(RightEye.color.a >= 1){
							if(LeftEye.color.a >= 1){
								if(E_Sprite01.color.a < 1){
									E_Sprite01.color = new Color(1,1,1,runEvent(E_Sprite01.color.a,0.1f));
								}else if(E_Sprite02.fillAmount < 1){
									E_Sprite02.fillAmount = runEvent(E_Sprite02.fillAmount,0.1f); 
								}else{
									E_Info.gameObject.SetActive(true);
									// This branch is reached on every frame once both eye fills
									// are done, so a wait coroutine starts on each such frame; the
									// first to finish after 0.42 seconds sets isHidePoint.
									StartCoroutine(WaitTimeEyeFinish());
								}
							}
						}
					}
					if(!isEndPoint){
						PointContainer.GetComponent<UIWidget>().alpha = 1;
						isEndPoint = true;
					}
				}
			}

			if(isHidePoint){
				if(PointContainer.GetComponent<UIWidget>().alpha >= 0){
					// backEvent lowers the alpha by 0.30 per frame while it is not below zero.
					PointContainer.GetComponent<UIWidget>().alpha = backEvent(PointContainer.GetComponent<UIWidget>().alpha, 0.30f);
				}
				if(glassesTexture.GetComponent<UITexture>().color.a < 1 ){
					glassesTexture.gameObject.SetActive(true);
					glassesTexture.GetComponent<UITexture>().color = new Color(1,1,1,runEvent(glassesTexture.GetComponent<UITexture>().color.a, 0.32f));
				}else{
					G_Point.gameObject.SetActive(true);
					G_Sprite01.gameObject.SetActive(true);
					if(G_Sprite01.fillAmount < 1){
						G_Sprite01.fillAmount = runEvent(G_Sprite01.fillAmount,0.1f);
					}else if(!isGlassesInfo01){
						G_Info01.gameObject.SetActive(true);
						// A wait starts on each frame here until GInfo01Finish sets
						// isGlassesInfo01 after 0.42 seconds, which moves on to G_Sprite02.
						StartCoroutine(WaitTimeGInfo01Finish());
					}else{
						G_Sprite02.gameObject.SetActive(true);
						if(G_Sprite02.fillAmount < 1){
							G_Sprite02.fillAmount = runEvent(G_Sprite02.fillAmount,0.1f);
						}else{
							G_Sprite03.gameObject.SetActive(true);
							if(G_Sprite03.fillAmount < 1){
								G_Sprite03.fillAmount = runEvent(G_Sprite03.fillAmount,0.1f);
							}else if(!isGlassesInfo02){
								G_Info02.gameObject.SetActive(true);
								StartCoroutine(WaitTimeGInfo02Finish());
							}else{
								// isReadAsync lets the else branch below call InitMain.readAsync
								// once, on the next frame.
								isEndAnimation = true;
								isReadAsync = true;
							}
						}
					}
				}
			}
		}else{
			if(isReadAsync){
				initMain.readAsync();
				isReadAsync = false;
			}
		}
	}

	void StartPointEvent(){
		if(PointContainer.GetComponent<UIWidget>().alpha < 1){
			PointContainer.GetComponent<UIWidget>().alpha = runEvent(PointContainer.GetComponent<UIWidget>().alpha, 0.32f);
		}
	}
	float runEvent(float runValue, float runNumber){
		runValue = runValue + runNumber;
		return runValue;
	}
	float backEvent(float backValue, float backNumber){
		// A negative value re-sets the hide flag and returns 0; otherwise backNumber is subtracted
		// with no lower clamp.
		if(backValue < 0){
			isHidePoint = true;
			return 0;
		}else{
			backValue = backValue - backNumber;
			return backValue;
		}
	}
	public void EyeFinish(){
		isHidePoint = true;
	}
	public void GInfo01Finish(){
		isGlassesInfo01 = true;
	}
	public void GInfo02Finish(){
		isGlassesInfo02 = true;
	}

	IEnumerator WaitTimeEyeFinish() {
		yield return new WaitForSeconds(0.42f);
		EyeFinish();
	}

	IEnumerator WaitTimeGInfo01Finish() {
		yield return new WaitForSeconds(0.42f);
		GInfo01Finish();
	}

	IEnumerator WaitTimeGInfo02Finish() {
		yield return new WaitForSeconds(0.42f);
		GInfo02Finish();
	}
}

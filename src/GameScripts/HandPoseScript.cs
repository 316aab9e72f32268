/*
 * Poses a rigged hand's fingers from VR controller input by blending each finger joint between a
 * recorded open pose and a recorded closed pose. In the editor, context-menu commands walk each
 * finger's bones from a root bone down to a tip marker and record joint transforms plus local
 * positions and rotations into per-finger lists. Save copies those lists into flat serialized
 * arrays, and Awake rebuilds the lists from the arrays. At runtime, LateUpdate reads the hand
 * found in Start and interpolates every joint by the controller's curl, trigger or grip values. It
 * falls back to the inspector sliders when neither controller branch applies.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using FistVR;


namespace DestinyScript
{
	/// <summary>
	/// Editor order: pose the hand open and run "Set Open Hand Pos", pose it closed and run "Set
	/// Close Hand Pos", then run "Save Value". Both captures append to their lists, so clear the
	/// lists before capturing again.
	/// </summary>
	public class SynoZo_FingerTracking : MonoBehaviour
	{
		/// <summary>
		/// Each finger root is paired with the entry at the same position in _fingerTips, so both
		/// arrays must list fingers in the same order. Save_Vector3 and the related save methods
		/// treat position 0 as the thumb and positions 1 to 4 as index, middle, ring and pinky.
		/// </summary>
		[Header("第24次测试")]
		[Tooltip("请添加五根手指最靠近手腕位置的骨骼,请按照<Thumb - Index - Middle - Ring - Pinky>的顺序添加骨骼位置")]
		public Transform[] _fingers;
		/// <summary>
		/// A tip is only the stop marker for the bone walk. The tip itself and anything below it
		/// are never counted or recorded.
		/// </summary>
		[Tooltip("请添加五根手指的指尖顺序与 'Fingers' 相同 如果没有 请再指尖位置创建一个空物体.")]
		public Transform[] _fingerTips;
		/// <summary>
		/// Chooses which controller child Start looks up under the player body.
		/// </summary>
		[Space]
		[Tooltip("是否为左手")]
		public bool _LeftHand;
		/// <summary>
		/// When true, both controller branches are skipped, so the inspector sliders below drive
		/// the fingers instead.
		/// </summary>
		public bool _handGrap;

		/// <summary>
		/// These sliders are read only by the fallback branch of FingerTracking_Index. _finger_1
		/// drives runtime slot 0, which is the index finger after Finger_Load, and _finger_5 drives
		/// slot 4, the thumb. A value below 0.005 leaves that finger untouched.
		/// </summary>
		[Space]
        [Header("测试使用")]
		[Range(0,1)]
		public float _finger_1;
		[Range(0,1)]
		public float _finger_2;
        [Range(0,1)]
		public float _finger_3;
		[Range(0,1)]
		public float _finger_4;
		[Range(0,1)]
		public float _finger_5;

		/// <summary>
		/// Runtime data uses one array per finger, and joint j lines up across the position,
		/// rotation and transform lists. Unity's serializer does not store lists of arrays, so
		/// Awake refills these from the flat arrays below.
		/// </summary>
		[Space]
		[Tooltip("不要手动添加下面的信息")]
		public List<Vector3[]> _fingers_Origin_V = new List<Vector3[]>();
		public List<Quaternion[]> _finger_Origin_Q = new List<Quaternion[]>();
		public List<Transform[]> _fingerJ = new List<Transform[]>();

		/// <summary>
		/// This is the closed-pose counterpart. At runtime only its positions and rotations are
		/// read, and they are applied to the transforms in _fingerJ. That only works if both
		/// captures walked the same bones in the same order.
		/// </summary>
		public List<Vector3[]> _finger_Target_V = new List<Vector3[]>();
		public List<Quaternion[]> _finger_Target_Q = new List<Quaternion[]>();
		public List<Transform[]> _finger_Target_J = new List<Transform[]>();
		/// <summary>
		/// This is the write cursor for the closed capture, reset to 0 after each finger.
		/// </summary>
		private int index_C = 0;
		private int _close_fingerArray = 0;

		// 保存的 vector3位置
		[SerializeField]
		[HideInInspector]
		public Vector3[] index_OV;
		/// <summary>
		/// _OV holds open local positions and _TV holds closed ones. Save_Vector3 writes them, and
		/// Load_Vector3 reads them back in Awake.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		public Vector3[] index_TV;

		[SerializeField]
		[HideInInspector]
		public Vector3[] middle_OV;
		[SerializeField]
		[HideInInspector]
		public Vector3[] middle_TV;

		[SerializeField]
		[HideInInspector]
		public Vector3[] ring_OV;
		[SerializeField]
		[HideInInspector]
		public Vector3[] ring_TV;

		[SerializeField]
		[HideInInspector]
		public Vector3[] pinky_OV;
		[SerializeField]
		[HideInInspector]
		public Vector3[] pinky_TV;

		/// <summary>
		/// The thumb arrays come from capture slot 0, following the order of _fingers.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		public Vector3[] thumb_OV;
		[SerializeField]
		[HideInInspector]
		public Vector3[] thumb_TV;
		// -----------------------------------------

		//  保存的 Quaternion 角度
		[SerializeField]
		[HideInInspector]
		public Quaternion[] index_OQ;
		/// <summary>
		/// Rotations follow the same open/closed pairing and slot mapping as the position arrays.
		/// </summary>
		[SerializeField]
		[HideInInspector]
		public Quaternion[] index_TQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] middle_OQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] middle_TQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] ring_OQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] ring_TQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] pinky_OQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] pinky_TQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] thumb_OQ;
		[SerializeField]
		[HideInInspector]
		public Quaternion[] thumb_TQ;
		// --------------------------------

		// 保存的 Transform
		[SerializeField][HideInInspector]public Transform[] index_FJ;
		/// <summary>
		/// _FJ arrays come from _fingerJ and _TFJ arrays come from _finger_Target_J, with the same
		/// finger mapping as the position arrays.
		/// </summary>
		[SerializeField][HideInInspector]public Transform[] index_TFJ;
		[SerializeField][HideInInspector]public Transform[] middle_FJ;
		[SerializeField][HideInInspector]public Transform[] middle_TFJ;
		[SerializeField][HideInInspector]public Transform[] ring_FJ;
		[SerializeField][HideInInspector]public Transform[] ring_TFJ;
		[SerializeField][HideInInspector]public Transform[] pinky_FJ;
		[SerializeField][HideInInspector]public Transform[] pinky_TFJ;
		[SerializeField][HideInInspector]public Transform[] thumb_FJ;
		[SerializeField][HideInInspector]public Transform[] thumb_TFJ;	

		/// <summary>
		/// Assigned once in Start and then read on every LateUpdate.
		/// </summary>
		private FVRViveHand _hand_FVRVH;// 获取手柄位置
		/// <summary>
		/// This is the Oculus thumb blend factor. It persists across frames, so the thumb moves
		/// gradually rather than snapping.
		/// </summary>
		float t = 0;


		/// <summary>
		/// Rebuilding here, before Start and the first LateUpdate, ensures the runtime lists exist
		/// before any frame reads them.
		/// </summary>
		private void Awake() 
		{
			Finger_Load();
		}

		// Use this for initialization
		void Start() 
		{
			// This needs an FVRPlayerBody in the scene with a child named exactly "Controller
			// (left)" or "Controller (right)", otherwise the lookup chain fails.
			if (_LeftHand)
			{
				// 获取手柄数据 -- 为左手
				_hand_FVRVH = FindObjectOfType<FVRPlayerBody>().transform.Find("Controller (left)").GetComponent<FVRViveHand>();
				print(_hand_FVRVH.gameObject.name);
			}
			else 
			{
				// 获取手柄数据 -- 为右手
				_hand_FVRVH = FindObjectOfType<FVRPlayerBody>().transform.Find("Controller (right)").GetComponent<FVRViveHand>();
				print(_hand_FVRVH.gameObject.name);
			}

			// Hides the four controller display models.
			_hand_FVRVH.Display_Controller_Vive.SetActive(false);
			_hand_FVRVH.Display_Controller_Touch.SetActive(false);
			_hand_FVRVH.Display_Controller_Index.SetActive(false);
			_hand_FVRVH.Display_Controller_WMR.SetActive(false);
		}

		/// <summary>
		/// LateUpdate runs after all Update calls, so this pose is applied late in the frame.
		/// </summary>
		void LateUpdate() 
		{
			FingerTracking_Index();

			// 关闭手柄的骨骼控制。
			if (_hand_FVRVH.Display_Controller_Vive.activeSelf == true || _hand_FVRVH.Display_Controller_Touch.activeSelf == true || _hand_FVRVH.Display_Controller_Index.activeSelf == true || _hand_FVRVH.Display_Controller_WMR.activeSelf == true) 
			{
				_hand_FVRVH.Display_Controller_Vive.SetActive(false);
				_hand_FVRVH.Display_Controller_Touch.SetActive(false);
				_hand_FVRVH.Display_Controller_Index.SetActive(false);
				_hand_FVRVH.Display_Controller_WMR.SetActive(false);
			}
		}

		/// <summary>
		/// The branch is chosen from the hand's control mode: Index uses per-finger curl, Oculus
		/// uses trigger, grip and buttons, and anything else, or _handGrap being true, uses the
		/// sliders.
		/// </summary>
		private void FingerTracking_Index()
		{
            if (_hand_FVRVH != null && _handGrap == false && _hand_FVRVH.CMode == ControlMode.Index)	
			{
				// Curls below 0.005 skip the write, so the finger keeps whatever pose it was last
				// given. For example, a curl of 0.5 puts each joint halfway between its open and
				// closed position, with the rotation blended the same way.
				if (_hand_FVRVH.Input.FingerCurl_Index >= 0.005f)
				{
					// After Finger_Load, slot 0 holds the index finger. Load appends index first
					// and thumb last.
					for (int i = 0; i < _fingerJ[0].Length; i++)
					{
						// 食指 -Index-
						_fingerJ[0][i].localPosition = Vector3.Lerp(_fingers_Origin_V[0][i], _finger_Target_V[0][i], _hand_FVRVH.Input.FingerCurl_Index);
						_fingerJ[0][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[0][i], _finger_Target_Q[0][i], _hand_FVRVH.Input.FingerCurl_Index);
					}
				}

				if (_hand_FVRVH.Input.FingerCurl_Middle >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[1].Length; i++)
					{
						// 中指 -Middle-
						_fingerJ[1][i].localPosition = Vector3.Lerp(_fingers_Origin_V[1][i], _finger_Target_V[1][i], _hand_FVRVH.Input.FingerCurl_Middle);
						_fingerJ[1][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[1][i], _finger_Target_Q[1][i], _hand_FVRVH.Input.FingerCurl_Middle);
					}
				}

                if (_hand_FVRVH.Input.FingerCurl_Ring >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[2].Length; i++)
					{
						// 无名指 -Ring-
						_fingerJ[2][i].localPosition = Vector3.Lerp(_fingers_Origin_V[2][i], _finger_Target_V[2][i], _hand_FVRVH.Input.FingerCurl_Ring);
						_fingerJ[2][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[2][i], _finger_Target_Q[2][i], _hand_FVRVH.Input.FingerCurl_Ring);
					}
				}

                if (_hand_FVRVH.Input.FingerCurl_Pinky >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[3].Length; i++)
					{
						// 小指 -Pinky-
						_fingerJ[3][i].localPosition = Vector3.Lerp(_fingers_Origin_V[3][i], _finger_Target_V[3][i], _hand_FVRVH.Input.FingerCurl_Pinky);
						_fingerJ[3][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[3][i], _finger_Target_Q[3][i], _hand_FVRVH.Input.FingerCurl_Pinky);
					}
				}

				// Slot 4 is the thumb after Finger_Load.
				if (_hand_FVRVH.Input.FingerCurl_Thumb >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[4].Length; i++)
					{
						// 拇指 -Thumb-
						_fingerJ[4][i].localPosition = Vector3.Lerp(_fingers_Origin_V[4][i], _finger_Target_V[4][i], _hand_FVRVH.Input.FingerCurl_Thumb);
						_fingerJ[4][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[4][i], _finger_Target_Q[4][i], _hand_FVRVH.Input.FingerCurl_Thumb);
					}
				}
			}
			else if (_hand_FVRVH != null && _handGrap == false && _hand_FVRVH.CMode == ControlMode.Oculus)
			{

				// The trigger alone drives the index finger.
				if (_hand_FVRVH.Input.TriggerFloat > 0.01f)
				{
					for (int i = 0; i < _fingerJ[0].Length; i++)
					{
						// 食指
						_fingerJ[0][i].localPosition = Vector3.Lerp(_fingers_Origin_V[0][i], _finger_Target_V[0][i], _hand_FVRVH.Input.TriggerFloat);
						_fingerJ[0][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[0][i], _finger_Target_Q[0][i], _hand_FVRVH.Input.TriggerFloat);
					}
				};

				// One grip axis drives the middle, ring and pinky fingers together, by the same
				// amount.
				if (_hand_FVRVH.Grip_Squeeze.axis > 0.01f)
				{
					for (int i = 0; i < _fingerJ[1].Length; i++)
					{
						// 中指
						_fingerJ[1][i].localPosition = Vector3.Lerp(_fingers_Origin_V[1][i], _finger_Target_V[1][i], _hand_FVRVH.Grip_Squeeze.axis);
						_fingerJ[1][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[1][i], _finger_Target_Q[1][i], _hand_FVRVH.Grip_Squeeze.axis);
					}

					for (int i = 0; i < _fingerJ[2].Length; i++)
					{
						// 无名指
						_fingerJ[2][i].localPosition = Vector3.Lerp(_fingers_Origin_V[2][i], _finger_Target_V[2][i], _hand_FVRVH.Grip_Squeeze.axis);
						_fingerJ[2][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[2][i], _finger_Target_Q[2][i], _hand_FVRVH.Grip_Squeeze.axis);
					}

					for (int i = 0; i < _fingerJ[3].Length; i++)
					{
						// 小指
						_fingerJ[3][i].localPosition = Vector3.Lerp(_fingers_Origin_V[3][i], _finger_Target_V[3][i], _hand_FVRVH.Grip_Squeeze.axis);
						_fingerJ[3][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[3][i], _finger_Target_Q[3][i], _hand_FVRVH.Grip_Squeeze.axis);
					}
				};

				// Only x or y values at or above 0.01 count, so pushing the stick toward negative
				// x or y alone does not move the thumb.
				bool stickPushed = _hand_FVRVH.Input.Secondary2AxisInputAxes.x >= 0.01f || _hand_FVRVH.Input.Secondary2AxisInputAxes.y >= 0.01f;
				if (_hand_FVRVH.Input.AXButtonPressed == true || _hand_FVRVH.Input.BYButtonPressed == true || stickPushed == true) 
				{
					// 大拇指
                    for (int i = 0; i < _fingerJ[4].Length; i++)
                    {
                        // t is stepped twice per joint, once for position and once for rotation,
                        // and the t <= 1 check happens before each joint. With three thumb joints
                        // starting at t = 0, one frame gives joint 0 values of 0.01 and 0.02,
                        // joint 1 values of 0.03 and 0.04, and joint 2 values of 0.05 and 0.06.
                        // The thumb closes in about 17 frames regardless of frame time.
                        if (t <= 1)
                        {
                            _fingerJ[4][i].localPosition = Vector3.Lerp(_fingers_Origin_V[4][i], _finger_Target_V[4][i], t += 0.01f);
                            _fingerJ[4][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[4][i], _finger_Target_Q[4][i], t += 0.01f);
                        }
                    }
				}
				else 
				{
					for (int i = 0; i < _fingerJ[4].Length; i++)
					{
						// Release mirrors the press path. Because the check comes before two
						// decrements, t can end near -0.02. Lerp clamps its factor to the 0 to 1
						// range, so the pose still rests at open.
						if (t >= 0) 
						{
							_fingerJ[4][i].localPosition = Vector3.Lerp(_fingers_Origin_V[4][i], _finger_Target_V[4][i], t -= 0.01f);
							_fingerJ[4][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[4][i], _finger_Target_Q[4][i], t -= 0.01f);
						}
					}
				}
			}
            else 
			{
				// This is the fallback path for other control modes or _handGrap being true. Each
				// slider drives one slot.
				if (_finger_1 >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[0].Length; i++)
					{
						_fingerJ[0][i].localPosition = Vector3.Lerp(_fingers_Origin_V[0][i], _finger_Target_V[0][i], _finger_1);
						_fingerJ[0][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[0][i], _finger_Target_Q[0][i], _finger_1);
					}
				}
				if (_finger_2 >= 0.005f)
				{
					for (int i = 0; i < _fingerJ[1].Length; i++)
					{
						_fingerJ[1][i].localPosition = Vector3.Lerp(_fingers_Origin_V[1][i], _finger_Target_V[1][i], _finger_2);
						_fingerJ[1][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[1][i], _finger_Target_Q[1][i], _finger_2);
					}
				}

				if (_finger_3 >= 0.005f) 
				{
					for (int i = 0; i < _fingerJ[2].Length; i++)
					{
						_fingerJ[2][i].localPosition = Vector3.Lerp(_fingers_Origin_V[2][i], _finger_Target_V[2][i], _finger_3);
						_fingerJ[2][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[2][i], _finger_Target_Q[2][i], _finger_3);
					}
				}

				if (_finger_4 >= 0.005f) 
				{
					for (int i = 0; i < _fingerJ[3].Length; i++)
					{
						_fingerJ[3][i].localPosition = Vector3.Lerp(_fingers_Origin_V[3][i], _finger_Target_V[3][i], _finger_4);
						_fingerJ[3][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[3][i], _finger_Target_Q[3][i], _finger_4);
					}

				}
				if (_finger_5 >= 0.005f) 
				{
					for (int i = 0; i < _fingerJ[4].Length; i++)
					{
						_fingerJ[4][i].localPosition = Vector3.Lerp(_fingers_Origin_V[4][i], _finger_Target_V[4][i], _finger_5);
						_fingerJ[4][i].localRotation = Quaternion.Lerp(_finger_Origin_Q[4][i], _finger_Target_Q[4][i], _finger_5);
					}
				}
				
			}
		}

		/// <summary>
		/// This captures the current open pose. It appends five entries, so the lists must be empty
		/// for slots 0 to 4 to hold this capture.
		/// </summary>
		[ContextMenu("Set Open Hand Pos")]
		public void GetFirstFingerPointAndRotate()
		{
			for (int i = 0; i < _fingers.Length; i++)
			{
				// The arrays are sized first, because the walk writes into them by index.
				int boneCount = 0;					// 用来中转统计手指骨骼数量
				CountFingerBones(_fingers[i], ref boneCount, _fingerTips[i].gameObject); // 计数手指骨

				_fingers_Origin_V.Add(new Vector3[boneCount]);
				_finger_Origin_Q.Add(new Quaternion[boneCount]);
				_fingerJ.Add(new Transform[boneCount]);
				// The index and fingerArray fields are passed by ref, so the recursive calls share
				// one write cursor.
				SetFingerPosFirstTransform(_fingers[i], ref index, i, ref fingerArray);
				// Each finger's arrays start writing at 0.
				fingerArray = 0;
				recursiveJudg = 0;
			}
			print("手指起始位置数量---" + _fingers_Origin_V.Count +  "--");
			print("手指起始旋转数量---" + _finger_Origin_Q.Count +  "--");
			print( "手指数组数量" + _fingers.Length);
			print( "手指数组数量_save" + _fingerJ.Count);

			for (int i = 0; i < _fingers_Origin_V.Count; i++) 
			{
				for(int j = 0; j < _fingers_Origin_V[i].Length; j ++) 
				{
					print("_fingers_Origin_V---" + _fingers_Origin_V[i].Length +  "--" + _fingers_Origin_V[i][j]);
				}
			}

			for (int i = 0; i < _finger_Origin_Q.Count; i++) 
			{
				for(int j = 0; j < _finger_Origin_Q[i].Length; j++)
				{
					print("_finger_Origin_Q---" + i + "-" + _finger_Origin_Q[i].Length +  "--" + _finger_Origin_Q[i][j].eulerAngles);
				}
			}

			for (int i = 0; i < _fingerJ.Count; i++) 
			{
				for(int j = 0; j < _fingerJ[i].Length; j++)
				{
					print(_fingerJ[i].Length +"---" + _fingerJ[i][j].localPosition +  "--" + _fingerJ[i][j].localRotation.eulerAngles);
				}

				print("手指Transform_Save" + _fingerJ[i].Length);
			}
		}
		// 算出手指总数
		int CountFingerBones(Transform fingerObj, ref int count, GameObject fingerTip) 
		{
			// Counts the root and every descendant, stopping at the tip. For the chain root, a, b,
			// tip this gives 3.
			if (fingerObj.gameObject != fingerTip)
			{
				count++;
				for (int i = 0; i < fingerObj.childCount; i++)
				{
					CountFingerBones(fingerObj.GetChild(i), ref count, fingerTip);
				}
			}
			return count;
		}
		
		// 使用 'Origin_Fingers' 后 进入递归 获取手部骨骼初始位置 和 角度.
		int index = 0;
		/// <summary>
		/// This is the shared write cursor for the open capture.
		/// </summary>
		int fingerArray = 0;

		/// <summary>
		/// recursiveJudg is static, so all instances share it. It becomes 1 after a finger's first
		/// record, which makes index rise only once per finger. GetFirstFingerPointAndRotate resets
		/// it to 0.
		/// </summary>
		static int recursiveJudg;
		/// <summary>
		/// Each non-tip node is recorded once per child before descending into that child. In a
		/// single chain each bone is written once, from root to tip, which matches
		/// CountFingerBones. A bone with two children is written twice, and a non-tip leaf is
		/// counted but never written, so the finger's bones must form one chain ending at the tip.
		/// </summary>
		void SetFingerPosFirstTransform(Transform fingerObj, ref int index, int finger, ref int fingerArray)
		{
 
			if (fingerObj.gameObject != _fingerTips[finger].gameObject)
			{
				for (int i = 0; i < fingerObj.childCount; i++)
				{
					print("setFingerOpsValve__" + fingerObj.childCount);
					// The record happens before the cursor moves, so the root lands at slot 0.
					GetFingerPoint(finger, fingerObj.localPosition, fingerObj.localRotation, fingerObj, fingerArray);
					fingerArray++;
					if(recursiveJudg < 1) 
					{
						index++;
					}
					recursiveJudg = 1;
					SetFingerPosFirstTransform(fingerObj.GetChild(i), ref index, finger, ref fingerArray);
				}
			}

		}

		// 将获取的位置数据 保存到指定列表
		void GetFingerPoint(int finger, Vector3 _position, Quaternion _quaternion, Transform fingerObj_Jpoint, int fingerArray)
		{
			// SetValue writes at the cursor and throws if the cursor passes the length that
			// CountFingerBones allocated.
			_fingers_Origin_V[finger].SetValue(_position, fingerArray);
			_finger_Origin_Q[finger].SetValue(_quaternion, fingerArray);
			_fingerJ[finger].SetValue(fingerObj_Jpoint, fingerArray);
		}

		/// <summary>
		/// Works the same way as the open capture, but fills the target lists with the current
		/// closed pose.
		/// </summary>
		[ContextMenu("Set Close Hand Pos")]
		public void GetCloseFingerPointAndRotate()
		{
			for(int i = 0; i < _fingers.Length; i++) 
			{
				int boneCount = 0;					// 用来中转统计手指骨骼数量
				CountCloseFingerBones(_fingers[i], ref boneCount, _fingerTips[i].gameObject); // 计数手指骨

				_finger_Target_V.Add(new Vector3[boneCount]);
				_finger_Target_Q.Add(new Quaternion[boneCount]);
				_finger_Target_J.Add(new Transform[boneCount]);
				// The cursor is passed by ref so the recursion shares it.
				SetCloseFingerPosFirstTransform(_fingers[i], ref index_C, i, ref _close_fingerArray);
				_close_fingerArray = 0;
				recursiveJudg_CloseHand = 0;
			}

			for (int i = 0; i < _finger_Target_J.Count; i++)
			{
				for (int j = 0; j < _finger_Target_J[i].Length; j ++)
				{
					print("握拳" + _finger_Target_J[i].Length +"---" + _finger_Target_J[i][j].localPosition +  "--" + _finger_Target_J[i][j].localRotation.eulerAngles);
				}

				print("手指Transform_Save" + _finger_Target_J[i].Length);
			}

			for (int i = 0; i < _finger_Target_V.Count; i++) 
			{
				for(int j = 0; j < _finger_Target_V[i].Length; j ++)
				{
					print("手指目标/弯曲:数组数量---" + i +  "--" + _finger_Target_V[i][j]);
				}
			}

			for (int i = 0; i < _finger_Target_Q.Count; i++) 
			{
				for(int j = 0; j < _finger_Target_Q[i].Length; j++)
				{
					print("手指目标旋转---" + i +  "--" + _finger_Target_Q[i][j].eulerAngles);
				}
			}
		}
	
		// 算出手指总数
		int CountCloseFingerBones(Transform fingerObj, ref int count_C, GameObject fingerTip) 
		{
			if (fingerObj.gameObject != fingerTip)
			{
				count_C++;
				for (int i = 0; i < fingerObj.childCount; i++)
				{
					CountCloseFingerBones(fingerObj.GetChild(i), ref count_C, fingerTip);
				}
			}
			return count_C;
		}
		
		/// <summary>
		/// This is shared across instances like recursiveJudg, and GetCloseFingerPointAndRotate
		/// resets it after each finger.
		/// </summary>
		static int recursiveJudg_CloseHand;
		/// <summary>
		/// Uses the same walk and the same single-chain requirement as SetFingerPosFirstTransform.
		/// </summary>
		void SetCloseFingerPosFirstTransform(Transform fingerObj, ref int index_C, int finger, ref int _close_fingerArray)
		{
 
			if (fingerObj.gameObject != _fingerTips[finger].gameObject)
			{
				for (int i = 0; i < fingerObj.childCount; i++)
				{
					GetCloseFingerPoint(finger, fingerObj.localPosition, fingerObj.localRotation, fingerObj, ref _close_fingerArray);
					_close_fingerArray++;
					if(recursiveJudg_CloseHand < 1) 
					{
						index_C++;
					}
					recursiveJudg_CloseHand = 1;
 					SetCloseFingerPosFirstTransform(fingerObj.GetChild(i),ref index_C, finger, ref _close_fingerArray);
				}
			}

		}

		private void GetCloseFingerPoint(int finger, Vector3 _position, Quaternion _quaternion, Transform fingerObj_Jpoint, ref int _close_fingerArray)
		{
			// Throws if the cursor goes past the allocated length.
			_finger_Target_V[finger].SetValue(_position, _close_fingerArray);
			_finger_Target_Q[finger].SetValue(_quaternion, _close_fingerArray);
			_finger_Target_J[finger].SetValue(fingerObj_Jpoint, _close_fingerArray);
		}

		// 保存功能
		[ContextMenu("Save Value")]
		public void Finger_Save() 
		{
			// Both captures must be present with at least five entries each, because each save
			// reads slots 0 to 4 of both its open and closed lists.
			Save_Vector3();
			Save_Quaternion();
			Save_Transform();
		}
		// 保存功能-Transform
		[ContextMenu("Save Transfomr")]
		public void Finger_Save_Transform() 
		{
			// Saves only the joint transform references from both captures.
			Save_Transform();
		}

		// 读取功能
		void Finger_Load() 
		{
			// The load methods append, so the runtime slots 0 to 4 assume the lists start empty,
			// as they do in Awake.
			Load_Vector3();
			Load_Quaternion();
			Load_Transform();


			print("手指起始位置数量---" + _fingers_Origin_V.Count +  "--");
			print("手指起始旋转数量---" + _finger_Origin_Q.Count +  "--");
			print( "手指数组数量" + _fingers.Length);
			print( "手指数组数量_save" + _fingerJ.Count);

			for (int i = 0; i < _fingers_Origin_V.Count; i++) 
			{
				for(int j = 0; j < _fingers_Origin_V[i].Length; j ++)
				{
					print("_fingers_Origin_V.Length----" + i + "-" + _fingers_Origin_V[i].Length +  "--_fingers_Origin_V[x][x]" + _fingers_Origin_V[i][j]);
				}
			}

			for (int i = 0; i < _finger_Origin_Q.Count; i++) 
			{
				for(int j = 0; j < _finger_Origin_Q[i].Length; j++)
				{
					print("_finger_Origin_Q---" + i + "-" + _finger_Origin_Q[i].Length +  "--" + _finger_Origin_Q[i][j].eulerAngles);
				}
			}

			for (int i = 0; i < _fingerJ.Count; i++) 
			{
				for(int j = 0; j < _fingerJ[i].Length; j++)
				{
					print(_fingerJ[i].Length +"---" + _fingerJ[i][j].localPosition +  "--" + _fingerJ[i][j].localRotation.eulerAngles);
				}

				print("手指Transform_Save" + _fingerJ[i].Length);
			}
		}

		

		/// <summary>
		/// Maps capture slots to named arrays: slot 0 to thumb, then 1 to 4 to index, middle, ring
		/// and pinky. Each array is sized from its source before copying.
		/// </summary>
		public  void Save_Vector3()
		{
            index_OV = new Vector3[_fingers_Origin_V[1].Length];
            middle_OV = new Vector3[_fingers_Origin_V[2].Length];
            ring_OV = new Vector3[_fingers_Origin_V[3].Length];
            pinky_OV = new Vector3[_fingers_Origin_V[4].Length];
            thumb_OV = new Vector3[_fingers_Origin_V[0].Length];

            index_TV = new Vector3[_finger_Target_V[1].Length];
            middle_TV = new Vector3[_finger_Target_V[2].Length];
            ring_TV = new Vector3[_finger_Target_V[3].Length];
            pinky_TV = new Vector3[_finger_Target_V[4].Length];
            thumb_TV = new Vector3[_finger_Target_V[0].Length];

			// CopyTo copies the elements into the new arrays.
			_fingers_Origin_V[1].CopyTo(index_OV, 0);
			_fingers_Origin_V[2].CopyTo(middle_OV, 0);
			_fingers_Origin_V[3].CopyTo(ring_OV, 0);
			_fingers_Origin_V[4].CopyTo(pinky_OV, 0);
			_fingers_Origin_V[0].CopyTo(thumb_OV, 0);

            _finger_Target_V[1].CopyTo(index_TV, 0);
            _finger_Target_V[2].CopyTo(middle_TV, 0);
            _finger_Target_V[3].CopyTo(ring_TV, 0);
            _finger_Target_V[4].CopyTo(pinky_TV, 0);
            _finger_Target_V[0].CopyTo(thumb_TV, 0);
        }

		public  void Save_Quaternion()
		{
			index_OQ = new Quaternion[_finger_Origin_Q[1].Length];
            middle_OQ = new Quaternion[_finger_Origin_Q[2].Length];
            ring_OQ = new Quaternion[_finger_Origin_Q[3].Length];
            pinky_OQ = new Quaternion[_finger_Origin_Q[4].Length];
            thumb_OQ = new Quaternion[_finger_Origin_Q[0].Length];

            index_TQ = new Quaternion[_finger_Target_Q[1].Length];
            middle_TQ = new Quaternion[_finger_Target_Q[2].Length];
            ring_TQ = new Quaternion[_finger_Target_Q[3].Length];
            pinky_TQ = new Quaternion[_finger_Target_Q[4].Length];
            thumb_TQ = new Quaternion[_finger_Target_Q[0].Length];

			_finger_Origin_Q[1].CopyTo(index_OQ, 0);
			_finger_Origin_Q[2].CopyTo(middle_OQ, 0);
			_finger_Origin_Q[3].CopyTo(ring_OQ, 0);
			_finger_Origin_Q[4].CopyTo(pinky_OQ, 0);
			_finger_Origin_Q[0].CopyTo(thumb_OQ, 0);

            _finger_Target_Q[1].CopyTo(index_TQ, 0);
            _finger_Target_Q[2].CopyTo(middle_TQ, 0);
            _finger_Target_Q[3].CopyTo(ring_TQ, 0);
            _finger_Target_Q[4].CopyTo(pinky_TQ, 0);
            _finger_Target_Q[0].CopyTo(thumb_TQ, 0);
        }

		public  void Save_Transform()
		{
            index_FJ = new Transform[_fingerJ[1].Length];
            middle_FJ = new Transform[_fingerJ[2].Length];
            ring_FJ = new Transform[_fingerJ[3].Length];
            pinky_FJ = new Transform[_fingerJ[4].Length];
            thumb_FJ = new Transform[_fingerJ[0].Length];

            index_TFJ = new Transform[_finger_Target_J[1].Length];
            middle_TFJ = new Transform[_finger_Target_J[2].Length];
            ring_TFJ = new Transform[_finger_Target_J[3].Length];
            pinky_TFJ = new Transform[_finger_Target_J[4].Length];
            thumb_TFJ = new Transform[_finger_Target_J[0].Length];

			_fingerJ[1].CopyTo(index_FJ, 0);
			_fingerJ[2].CopyTo(middle_FJ, 0);
			_fingerJ[3].CopyTo(ring_FJ, 0);
			_fingerJ[4].CopyTo(pinky_FJ, 0);
			_fingerJ[0].CopyTo(thumb_FJ, 0);

			_finger_Target_J[1].CopyTo(index_TFJ, 0);
            _finger_Target_J[2].CopyTo(middle_TFJ, 0);
            _finger_Target_J[3].CopyTo(ring_TFJ, 0);
            _finger_Target_J[4].CopyTo(pinky_TFJ, 0);
            _finger_Target_J[0].CopyTo(thumb_TFJ, 0);
        }

		/// <summary>
		/// The append order is index, middle, ring, pinky, thumb. So runtime slot 0 is the index
		/// finger and slot 4 is the thumb, whereas during capture slot 0 was the thumb.
		/// </summary>
		public  void Load_Vector3()
		{
			_fingers_Origin_V.Add(index_OV);
			_fingers_Origin_V.Add(middle_OV);
			_fingers_Origin_V.Add(ring_OV);
			_fingers_Origin_V.Add(pinky_OV);
			_fingers_Origin_V.Add(thumb_OV);

			_finger_Target_V.Add(index_TV);
			_finger_Target_V.Add(middle_TV);
			_finger_Target_V.Add(ring_TV);
			_finger_Target_V.Add(pinky_TV);
			_finger_Target_V.Add(thumb_TV);
		}	
		/// <summary>
		/// Rotations are appended in the same finger order as Load_Vector3.
		/// </summary>
		public  void Load_Quaternion()
		{
			_finger_Origin_Q.Add(index_OQ);
			_finger_Origin_Q.Add(middle_OQ);
			_finger_Origin_Q.Add(ring_OQ);
			_finger_Origin_Q.Add(pinky_OQ);
			_finger_Origin_Q.Add(thumb_OQ);

			_finger_Target_Q.Add(index_TQ);
			_finger_Target_Q.Add(middle_TQ);
			_finger_Target_Q.Add(ring_TQ);
			_finger_Target_Q.Add(pinky_TQ);
			_finger_Target_Q.Add(thumb_TQ);
		}
		/// <summary>
		/// Transforms are appended in the same finger order, so joint j lines up with its position
		/// and rotation.
		/// </summary>
		public  void Load_Transform()
		{
			_fingerJ.Add(index_FJ);
			_fingerJ.Add(middle_FJ);
			_fingerJ.Add(ring_FJ);
			_fingerJ.Add(pinky_FJ);
			_fingerJ.Add(thumb_FJ);

			_finger_Target_J.Add(index_TFJ);
			_finger_Target_J.Add(middle_TFJ);
			_finger_Target_J.Add(ring_TFJ);
			_finger_Target_J.Add(pinky_TFJ);
			_finger_Target_J.Add(thumb_TFJ);
		}

		// 读取功能测试
		[ContextMenu("TestSavePosAndRotate")]
 		public void TestSavePosAndRotate() 
		{
			// If the lists already hold a capture, this appends five more entries after it, and
			// the loaded entries start at slot 5.
			Finger_Load();
		}
		// 清除方法
		
		[ContextMenu("Clear hand_Pos")]
		public void ClearAllHand_Pos() 
		{ 
			// Empties both captures and resets both write cursors, so the next capture starts at
			// slot 0.
			_fingers_Origin_V.Clear();
			_finger_Origin_Q.Clear();
			_fingerJ.Clear();

			_finger_Target_V.Clear();
			_finger_Target_Q.Clear();
			_finger_Target_J.Clear();

			_fingers_Origin_V = new List<Vector3[]>();
			_finger_Origin_Q = new List<Quaternion[]>();
			_fingerJ = new List<Transform[]>();

			_finger_Target_V = new List<Vector3[]>();
			_finger_Target_Q = new List<Quaternion[]>();
			_finger_Target_J = new List<Transform[]>();
			index_C = 0;
			_close_fingerArray = 0;

			index = 0;
			fingerArray = 0;
		}
		[ContextMenu("Clear Open Hand_Pos")]
		public void ClearOpenHand_Pos() 
		{ 
			// Resets only the open-pose data and its cursors.
			_fingers_Origin_V.Clear();
			_finger_Origin_Q.Clear();
			_fingerJ.Clear();
			_fingers_Origin_V = new List<Vector3[]>();
			_finger_Origin_Q = new List<Quaternion[]>();
			_fingerJ = new List<Transform[]>();

			index = 0;
			fingerArray = 0;
		}
		[ContextMenu("Clear Close Hand_Pos")]
		public void ClearCloseHand_Pos() 
		{ 
			// Resets only the closed-pose data and its cursors.
			_finger_Target_V.Clear();
			_finger_Target_Q.Clear();
			_finger_Target_J.Clear();
			_finger_Target_V = new List<Vector3[]>();
			_finger_Target_Q = new List<Quaternion[]>();
			_finger_Target_J = new List<Transform[]>();
			index_C = 0;
			_close_fingerArray = 0;
		}

		// 预览手部姿势
		[ContextMenu("Preview OpenHand_Pos")]
		public void PreviewOpenHand_Pos()
		 {
			// Writes the stored open pose straight onto the recorded joints, without any blending.
			for (int i = 0; i < _fingerJ.Count; i++) 
			{
				for (int j = 0; j < _fingerJ[i].Length; j ++) 
				{
					_fingerJ[i][j].localPosition = _fingers_Origin_V[i][j];
					_fingerJ[i][j].localRotation = _finger_Origin_Q[i][j];
				}
			}
		}
		[ContextMenu("Preview Close Hand_Pos")]
		public void PreviewCloseHand_Pos() {
			// Writes the closed pose onto the transforms recorded during the closed capture.
			for (int i = 0; i < _finger_Target_J.Count; i++) 
			{
				for (int j = 0; j < _finger_Target_J[i].Length; j ++) 
				{
					_finger_Target_J[i][j].localPosition = _finger_Target_V[i][j];
					_finger_Target_J[i][j].localRotation = _finger_Target_Q[i][j];
				}
			}
		}
	}
}

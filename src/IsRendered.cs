/*
 * Reports whether any camera rendered this object since the previous Update. A render callback
 * bumps a counter, and Update compares that counter with the value it last saw.
 */
using UnityEngine;

/// <summary>
/// 只能使用到一部分的摄象机(除了已经在使用的主编辑器窗口)
/// </summary>
public class IsRendered : MonoBehaviour
{
	//没被渲染，没有被摄象机看到会返回false
	bool m_bLastRender = false;
	public bool bIsRendered { get { return m_bLastRender; } }
	int m_iRenderSerial = 0;
	int m_iUpdateSerial = 0;

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		UpdateRendered();
	}
	void UpdateRendered()
	{
		// Several cameras in one frame all count as a single "true"; a frame with no render reads
		// false.
		if (m_iRenderSerial != m_iUpdateSerial)
		{
			//被渲染，被摄象机看到会返回true
			m_bLastRender = true;
			m_iUpdateSerial = m_iRenderSerial;
		}
		else
		{
			m_bLastRender = false;
		}
	}

	void OnWillRenderObject()
	{
		m_iRenderSerial++;
	}
}

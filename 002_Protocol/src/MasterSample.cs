/*
 * On Start, logs int_value of the TestData with id 2 if one is found, then logs every entry with
 * id from 1 to 100.
 */
using UnityEngine;


public class MasterSample : MonoBehaviour {

	//--------------------------------------------------------------
	void Start () 
	{
		// 単データ抽出
		SampleDB.TestData testData = SampleDB.f_GetTestDataById( 2 );
		if( testData != null ){
			Debug.Log( "SampleDB.testData.intValue = " + testData.int_value );
		}

		// 複数データ抽出
		SampleDB.TestData[] testDatas = SampleDB.f_GetTestDataArrayById( 1 , 100 );
		foreach( SampleDB.TestData t in testDatas ){
			Debug.Log( "SampleDB.testData[id=" + t.id + "].intValue = " + t.int_value );
		}
	}
}

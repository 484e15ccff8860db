namespace Protocol
{
    public class NetworkSendData
    {
        public NetworkSendData(string _type)
        {
            sendType = _type;
            f_InitProperty();
        }

        // 자신의 protocol 에 따른 send 타입
        public string sendType
        { get; protected set; }

        // 전송 성공/실패 기록
        public bool sendSuccess
        { get; protected set; }

        // 백그라운드로 돌릴 것인지
        public bool backGround
        { get; set; }

        // 로그 기록
        public bool networkLog
        { get; set; }

        // 디버그 중인지 검사
        public bool useDebug
        { get { return (delayTime > 0.0f || mockServer); } }

        // 디버그 모드 권한
        public bool mockServer
        { get; set; }

        public bool mockError
        { get; set; }

        // 딜레이 처리(초 단위)
        public float delayTime
        { get; set; }

        // connect 순서 확인
        public virtual System.Collections.IEnumerator f_Connect() { yield break; }
        public virtual void f_DebugConnect() { }
        public virtual void f_Terminate() { }
        public virtual bool f_CheckRetry() { return false; }

        // protocol 상속 시, 바꾸어줘야하는 리스트
        protected virtual void f_InitProperty() // 초기화가 필요한 데이터 process( virtual 함수는 파생 클래스에서 base 생성 후 호출 )
        {
            sendSuccess = false;
            backGround = false;
            networkLog = false;
            delayTime = -1.0f;
            mockServer = false;
            mockError = false;
        }
    }
}

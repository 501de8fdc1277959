namespace Server20
{
    // 업적 저장 데이터
    public class ArchivementInfoClass
    {
        public int level = 1;
        public long count = 0;
    }
}

namespace MakeFileModel
{
    /// <summary>
    /// 远程调用的参数与结果
    /// </summary>
    public static class _struct
    {
        public class a<T1, T2, T3>
        {
            public a(T1 message, T2 key, T3 iv) { this.message = message; this.key = key; this.iv = iv; }
            public T1 message { get; }
            public T2 key { get; }
            public T3 iv { get; }
        }

        public class b<T1, T2, T3, T4, T5>
        {
            public b(T1 mcuid, T2 machineid, T3 ifbind, T4 key, T5 iv) { this.mcuid = mcuid; this.machineid = machineid; this.ifbind = ifbind; this.key = key; this.iv = iv; }
            public T1 mcuid { get; }
            public T2 machineid { get; }
            public T3 ifbind { get; }
            public T4 key { get; }
            public T5 iv { get; }
        }

        public class c<T1, T2, T3>
        {
            public c(T1 result, T2 text, T3 md5Codes) { this.result = result; this.text = text; this.md5Codes = md5Codes; }
            public T1 result { get; }
            public T2 text { get; }
            public T3 md5Codes { get; }
        }

        public class d<T1>
        {
            public d(T1 result) { this.result = result; }
            public T1 result { get; }
        }

        public class e<T1, T2, T3, T4, T5, T6, T7>
        {
            public e(T1 mcuid, T2 machineid, T3 unitName, T4 fileName, T5 systemName, T6 key, T7 iv)
            {
                this.mcuid = mcuid; this.machineid = machineid; this.unitName = unitName; this.fileName = fileName; this.systemName = systemName; this.key = key; this.iv = iv;
            }
            public T1 mcuid { get; }
            public T2 machineid { get; }
            public T3 unitName { get; }
            public T4 fileName { get; }
            public T5 systemName { get; }
            public T6 key { get; }
            public T7 iv { get; }
        }

        public class f<T1, T2, T3, T4, T5, T6, T7, T8>
        {
            public f(T1 productType, T2 machineType, T3 machineID, T4 boardType, T5 mcuid, T6 unitName, T7 canid, T8 fileName)
            {
                this.productType = productType; this.machineType = machineType; this.machineID = machineID; this.boardType = boardType;
                this.mcuid = mcuid; this.unitName = unitName; this.canid = canid; this.fileName = fileName;
            }
            public T1 productType { get; }
            public T2 machineType { get; }
            public T3 machineID { get; }
            public T4 boardType { get; }
            public T5 mcuid { get; }
            public T6 unitName { get; }
            public T7 canid { get; }
            public T8 fileName { get; }
        }

        public class g<T1, T2, T3>
        {
            public g(T1 productType, T2 machineType, T3 machineID) { this.productType = productType; this.machineType = machineType; this.machineID = machineID; }
            public T1 productType { get; }
            public T2 machineType { get; }
            public T3 machineID { get; }
        }

        public class h<T1>
        {
            public h(T1 mcuid) { this.mcuid = mcuid; }
            public T1 mcuid { get; }
        }
    }
}

using System;
using System.IO;
using System.Security.Cryptography;

namespace selrinex{
    class enigma{
        public byte[] OpenFile(string file){
            string code = "yabase09";
            using(FileStream fs = new FileStream(@file, FileMode.Open, FileAccess.Read)){
                int flen = (int)fs.Length;

                byte[] dd = new byte[flen];
                
                for(int i=0;i<flen;i++){
                    int bt = fs.ReadByte();
                    // Key position wraps every eight bytes, so byte 9 uses key character 1; XORing
                    // the output again restores the input.
                    int x = bt ^ code[i%code.Length];
                    dd[i] = (byte)x;
                }
                return dd;
            }
        }

        public string Decoding(string data){
            string code = "yabase09";
            string dats = data;
            int len = dats.Length;
            string ddd = "";
            for(int i=0;i<len;i++){
                // Same repeating key per character, so one call both scrambles and restores.
                int s = Convert.ToInt32(dats[i]);
                int x = s ^ code[i%code.Length];
                ddd += ((char)x).ToString();
            }
            return ddd;    
        }
    }
}

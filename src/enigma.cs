/*
 * XORs file bytes or string characters against the same eight-character repeating key; XOR undoes
 * itself, so each method both encodes and decodes.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace selrinex{
    class enigma{
        public byte[] OpenFile(string file){
            string code = "yabase09";
            using(FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read)){
                int flen = (int)fs.Length;

                byte[] data = new byte[flen];
                
                for(int i=0;i<flen;i++){
                    int bt = fs.ReadByte();
                    // The key index wraps as i modulo 8, so the ninth byte reuses the first key
                    // character.
                    int x = bt ^ code[i%code.Length];
                    data[i] = (byte)x;
                }
                return data;
            }
        }

        public string Decoding(string data){
            string code = "yabase09";
            int len = data.Length;
            string result = "";
            for(int i=0;i<len;i++){
                int s = Convert.ToInt32(data[i]);
                // Same key and position rule as OpenFile, applied per UTF-16 character.
                int x = s ^ code[i%code.Length];
                result += ((char)x).ToString();
            }
            return result;    
        }
    }
}

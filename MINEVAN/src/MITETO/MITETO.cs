using System;
using System.Text;
using System.Collections;
using System.IO;
using System.Net;


namespace MITETO
{

public class MITETOHelper {

  //Password encryption - this is basically a simple substitution cipher, by default if 
  //you give it "abc" it would return "697071". Pretty silly, but at least this way it
  //isn't readable at a glance as clear text. You must use 
  //https to send the password encrypted this way, it is **not** secure.
  public static string EncryptPassword(string Psw) {
    StringBuilder M = new StringBuilder(Psw.Length*2);
    short V;
    foreach (char C in Psw) {
      V = (short) (C - 28);
      if (V > 99) V = 99;
      M.Append(V.ToString("00"));
    }
    return M.ToString();
  }


  //Parms hashtable can have two kinds of parameters - easy ones that are ordinary
	//strings, and hard ones that are two dimensional arrays of strings (where 
	//string[0,0..n] is the header row of a CSV file. Each row must have the same number 
	//of columns. The string passed in includes embedded CRLFs for two purposes: one, it
	//makes things easier for the server, but two, SPE secure upload seems to have trouble 
	//with a rouge LF hanging out in the post data.
	public static string EncodeParms(Hashtable Parms){
		StringBuilder M = new StringBuilder();
		string K;

		foreach (DictionaryEntry E in Parms) {
			if (!(E.Key is string)) {
				throw new ApplicationException("Keys must be strings.");
			}
			K = (string) E.Key;
			if (K.EndsWith("_CSV")) {
				if (!(E.Value is string[,]) ) {
					throw new ApplicationException("Keys that end in _CSV must have string[,] values.");
				}
				string[,] A = (string[,]) E.Value;
				int R = A.GetLength(0);
				int C = A.GetLength(1);
				if (R < 1) {
					throw new ApplicationException("CSV data must have a header row even if there is no data.");
				}
				M.Append(K);
				M.Append('=');
				M.Append(A.GetLength(0)-1);
				M.Append("\r\n");
				for (int I=0; I<R; I++) {
					for (int J=0; J<C; J++) {
						M.Append(CSVQuote(A[I,J]));
						if (J < C-1) M.Append(',');
					}
					M.Append("\r\n");
				}
				M.Append(',');
			}
			else if (E.Value is string) {
				M.Append(K);
				M.Append('=');
				M.Append(((string) E.Value).Replace(",", ",,"));
        M.Append(','); //Comma separated <name>=<value> pairs, commas in values are doubled
			}
			else {
				throw new ApplicationException("Values must be strings (unles the Key ends in _CSV).");
			}
		}
		return M.ToString();
	} //end EncodeParms


  //Goes and broken a returned parms string down into a Hashtable
	public static Hashtable DecodeParms(string Parms){
    int Equal, Comma;
		string K;
    Hashtable P = new Hashtable();
    for (int I=0; I<Parms.Length; I++) {
      Equal = Parms.IndexOf('=', I);
      if (Equal < 0) break;
      K = Parms.Substring(I, (Equal-I));
      Equal++;
      I = Equal;
      if (K.EndsWith("_CSV")) {
        I = Parms.IndexOf('\r', I);
        if (I < 0) break;
        int L = int.Parse(Parms.Substring(Equal, (I-Equal)))+1;
        I += 2;
        ArrayList Vals = new ArrayList();
        string[,] A = null;
        bool Loop, InQ;
        StringBuilder Sb = new StringBuilder();

        for (int R=0; R<L; R++) {
          int EOL = Parms.IndexOf("\r\n", I);
          InQ = false;
          Comma = 0;
          Loop = true;
          while (Loop) {
            if (I == EOL || (Parms[I] == ',' && !InQ)) {
              Vals.Add(Sb.ToString());
              Sb.Length=0;
              if (I == EOL) {
                if (A == null) {
                  A = new string[L,Vals.Count];
                } else {
                  if (Vals.Count != A.GetLength(1)) {
                    throw new ApplicationException("All rows must have the same number of columns");
                  }
                }
                for (int C=0; C<Vals.Count; C++) A[R, C]=(string) Vals[C];
                Vals.Clear();
                Loop = false;
              } else {
                Comma++;
              }
            }
            else if (Parms[I] == '"') {
              if (InQ) {
                if (I+1 < EOL && Parms[I+1] == '"') {
                  I++;
                  Sb.Append('"');
                }
                else {
                  InQ = false;
                }
              }
              else {
                InQ = true;
              }
            }
            else {
              Sb.Append(Parms[I]);
            }
            I++;
          }
          I = EOL + 2;
        }
        P[K] = A;
      }
      else {
        bool B = true;
        do {
          if (B) {
            B = false;
          }
          else {
            I += 2;
          }
          I = Parms.IndexOf(',', I);
        } while (I >= 0 && I+1 < Parms.Length && Parms[I+1] == ',');
        if (I < 0) break;
        P[K] = Parms.Substring(Equal, (I-Equal)).Replace(",,", ",");
      }
    }
    return P;
  } //end DecodeParms


	//Used by EncodeParms for preparing fields for CSV files
	public static string CSVQuote(string Field) {
    int I;
    bool DoQuote = false;
		if (Field == null) return string.Empty;
    for (I=0; I<Field.Length; I++) {
      if (Field[I] == ',') {
        DoQuote = true;
      }
      if (Field[I] == '"') {
        Field = Field.Insert(I, "\"");
        I++;
        DoQuote = true;
      }
    }
    if (DoQuote) {
      Field = "\"" + Field + "\"";
    }
    return Field;
  } //end CSVQuote


  //Do HTTP GET and create Hashtable from the result
	public static Hashtable DoHttpGET(string URL){
    HttpWebRequest Wr = (HttpWebRequest) WebRequest.Create(URL);
    Wr.Timeout = 30000;
    Wr.Method = "GET";
    using (HttpWebResponse Hr = (HttpWebResponse) Wr.GetResponse())
    using (StreamReader Sr = new StreamReader(Hr.GetResponseStream())) {
      return DecodeParms(Sr.ReadToEnd());
    }
  } //end DoHttpGET

  //Do HTTP POST and create Hashtable from the result 
	public static Hashtable DoHttpPOST(string URL, Hashtable Parms){
    return DoHttpPOST(URL, Parms, 60000);
  } //end DoHttpPOST


  //Do HTTP POST and create Hashtable from the result 
	public static Hashtable DoHttpPOST(string URL, Hashtable Parms, int Timeout){
    HttpWebRequest Wr = (HttpWebRequest) WebRequest.Create(URL);
    Wr.Timeout = Timeout;
    Wr.Method = "POST";
    byte[] B = Encoding.UTF8.GetBytes(EncodeParms(Parms));
    Wr.ContentLength = B.Length;
    using (Stream Rs = Wr.GetRequestStream()) {
      Rs.Write(B, 0, B.Length);
    }
    using (HttpWebResponse Hr = (HttpWebResponse) Wr.GetResponse())
    using (StreamReader Sr = new StreamReader(Hr.GetResponseStream())) {
      return DecodeParms(Sr.ReadToEnd());
    }
  } //end DoHttpPOST


  //Logging facilities
  private static string LogFileName = null;
  private static readonly Encoding LogFileEncode = Encoding.GetEncoding("ISO-8859-1");

  public static void SupperSimpleLog(string Message) {
    if (LogFileName == null) {
      LogFileName = SPEWhereAmI.Where + "SPESSL.log";
    }
    StreamWriter sw = new StreamWriter(new System.IO.FileStream(LogFileName, 
      System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read),
      LogFileEncode);
    sw.Write(System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss, "));
    sw.WriteLine(Message);
    sw.Close();
  } //end SupperSimpleLog

} //end MITETOHelper


internal class SPEWhereAmI {
  private static readonly SPEWhereAmI OnlyOne = new SPEWhereAmI();
  private SPEWhereAmI() {
  }
  public static string Where {
    get {
      string L = OnlyOne.GetType().Module.FullyQualifiedName;
      int I = L.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
      if (I >= 0) {
        return L.Substring(0,I+1);
      } else {
        return string.Empty;
      }
    }
  } //end Where
} //end SPEWhereAmI



} //end namespace MITETO

/*
 * Holds one record of a hand split: a type, a pai value, a DivRes and a DivType. The copy
 * constructor allocates its own DivRes, while Copy writes into the existing one.
 */
namespace NORLATEC
{
public class AgariInfo
{ 
	public AgariInfo()
	{
		a_type   = AgariType.TUMO;
		a_pai    = MJM.PaiNum.PN_NULL;
		div_res  = new DivRes();
		div_type = DivType.NORMAL;
	}

	public AgariInfo(AgariInfo src)
	{
		a_type = src.a_type;
		a_pai = src.a_pai;
		div_res = new DivRes();
		div_res.Copy(src.div_res);
		div_type = src.div_type;
	}

	public void Copy(AgariInfo src)
	{
		a_type = src.a_type;
		a_pai = src.a_pai;
		div_res.Copy(src.div_res);
		div_type = src.div_type;
	}

	
	public AgariType a_type;
	public MJM.PaiNum a_pai;
	public DivRes div_res;
	public DivType div_type;

}

}

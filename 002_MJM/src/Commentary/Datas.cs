namespace Commentary {
	public partial class Datas {
	}
}

namespace Landetor.Business.Core.Placing.Objects
{
	using Landetor.Common.Math;
}

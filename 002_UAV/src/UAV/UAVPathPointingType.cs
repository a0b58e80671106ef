namespace UAV
{
}

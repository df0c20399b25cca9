# UCX form of report SAMPLE_CONN_01: its title and the CSV columns (1-based) it shows.
Title=Sample order list (UCX)
Columns=1,2,3

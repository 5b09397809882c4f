<?php
// Stand-in for the web database service: runs the posted SQL on the local MariaDB
// database webdb as the posted login and answers one <record> a result row.
$db = new mysqli('localhost', $_POST['loginuser'], $_POST['loginpass'], 'webdb');
$result = $db->query($_POST['sqlcommand']);
$rows = $result instanceof mysqli_result ? $result->fetch_all(MYSQLI_ASSOC) : [];
header('Content-Type: text/xml');
echo '<?xml version="1.0" encoding="UTF-8"?><records>';
foreach ($rows as $n => $row) {
    echo '<record><row>', $n + 1, '</row><rows>', count($rows), '</rows><cols>', count($row), '</cols>';
    foreach ($row as $column => $value) {
        echo "<$column>", htmlspecialchars($value ?? '', ENT_XML1), "</$column>";
    }
    echo '</record>';
}
echo '</records>';
